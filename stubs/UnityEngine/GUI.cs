// Stand-in for the Unity engine: immediate-mode GUI (controls, styles, contents, skin).
using System.Collections.Generic;

namespace UnityEngine {

    public class GUIStyle {
        public string name;

        /// <summary>
        /// Only the name is recorded here. Unity looks the name up as a style in the current skin
        /// and, when none matches, logs an error and uses an empty style.
        /// </summary>
        public static implicit operator GUIStyle(string styleName) {
            return new GUIStyle { name = styleName };
        }
    }

    public class GUISkin {
    }

    public class GUIContent {
        public string text;
        public Texture image;
        public string tooltip;

        public GUIContent(Texture image, string tooltip) {
            this.image = image;
            this.tooltip = tooltip;
        }
    }

    public static class GUI {
        public static bool enabled = true;
        public static Color color = Color.white;
        public static Color contentColor = Color.white;
        public static GUISkin skin;
        public static string tooltip = "";

        static bool repaint;
        static bool eventTaken;
        static bool hasHot;
        static Rect hot;

        internal static void Reset() {
            enabled = true;
            color = Color.white;
            contentColor = Color.white;
            skin = null;
            tooltip = "";
            repaint = false;
            eventTaken = false;
            hasHot = false;
        }

        // One OnGUI pass over the running scripts: the event pass (mouse went down or up) or the repaint.
        internal static void Pass(bool repaintPass) {
            repaint = repaintPass;
            eventTaken = false;
            tooltip = "";
            Engine.Phase(Hook.OnGUI, () => {
                enabled = true;
                color = Color.white;
                contentColor = Color.white;
            });
            if (!repaintPass && Input.MouseWentUp) hasHot = false;
            repaint = false;
        }

        static void Draw(string kind, Rect position, string text, Texture image, string tip, GUIStyle style) {
            if (!string.IsNullOrEmpty(tip) && position.Contains(Input.mouseGui)) tooltip = tip;
            if (!repaint) return;
            Engine.drawn.Add(new DrawCall {
                Kind = kind, Rect = position, Text = text, Tooltip = tip,
                Texture = image is null ? null : image.name, Style = style?.name,
                Enabled = enabled, Color = color
            });
        }

        static bool Click(Rect position) {
            if (repaint || eventTaken || !enabled || !position.Contains(Input.mouseGui)) return false;
            eventTaken = true;
            if (Input.MouseWentDown) {
                hasHot = true;
                hot = position;
                return false;
            }
            return Input.MouseWentUp && hasHot && hot.x == position.x && hot.y == position.y
                && hot.width == position.width && hot.height == position.height;
        }

        public static void Label(Rect position, string text) {
            Draw("Label", position, text, null, null, null);
        }

        public static void Label(Rect position, string text, GUIStyle style) {
            Draw("Label", position, text, null, null, style);
        }

        public static void Label(Rect position, Texture image) {
            Draw("Label", position, null, image, null, null);
        }

        public static void Box(Rect position, string text) {
            Draw("Box", position, text, null, null, null);
        }

        public static bool Button(Rect position, string text) {
            Draw("Button", position, text, null, null, null);
            return Click(position);
        }

        public static bool Button(Rect position, string text, GUIStyle style) {
            Draw("Button", position, text, null, null, style);
            return Click(position);
        }

        public static bool Button(Rect position, Texture image, GUIStyle style) {
            Draw("Button", position, null, image, null, style);
            return Click(position);
        }

        public static bool Button(Rect position, GUIContent content, GUIStyle style) {
            Draw("Button", position, content?.text, content?.image, content?.tooltip, style);
            return Click(position);
        }

        public static void DrawTexture(Rect position, Texture image) {
            Draw("Texture", position, null, image, null, null);
        }

        /// <summary>
        /// texCoords is ignored and the call is recorded just like DrawTexture, whereas Unity draws
        /// only the part of the texture those coordinates select.
        /// </summary>
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords) {
            Draw("Texture", position, null, image, null, null);
        }
    }
}
