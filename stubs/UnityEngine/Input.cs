// Stand-in for the Unity engine: keyboard, mouse button, wheel and pointer input fed by the host.
using System.Collections.Generic;

namespace UnityEngine {

    public enum KeyCode {
        None = 0,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Escape, Return, Space, Tab, BackQuote, Backspace,
        UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public static class Input {
        internal static Vector2 mouseGui;
        internal static bool mouseWanted, mouseNow, mouseBefore;
        internal static readonly HashSet<KeyCode> keysWanted = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysNow = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysBefore = new HashSet<KeyCode>();
        internal static float scroll;

        internal static bool MouseWentDown { get { return mouseNow && !mouseBefore; } }
        internal static bool MouseWentUp { get { return !mouseNow && mouseBefore; } }

        internal static void Reset() {
            mouseGui = new Vector2(0, 0);
            mouseWanted = mouseNow = mouseBefore = false;
            keysWanted.Clear();
            keysNow.Clear();
            keysBefore.Clear();
            scroll = 0;
        }

        internal static void BeginFrame() {
            mouseBefore = mouseNow;
            mouseNow = mouseWanted;
            keysBefore.Clear();
            keysBefore.UnionWith(keysNow);
            keysNow.Clear();
            keysNow.UnionWith(keysWanted);
        }

        internal static void EndFrame() {
            scroll = 0;
        }

        public static Vector3 mousePosition {
            get { return new Vector3(mouseGui.x, Screen.height - mouseGui.y, 0); }
        }

        public static bool GetKey(KeyCode key) {
            return keysNow.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key) {
            return keysNow.Contains(key) && !keysBefore.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key) {
            return !keysNow.Contains(key) && keysBefore.Contains(key);
        }

        /// <summary>
        /// Only button 0 is ever reported here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) {
            return button == 0 && mouseNow;
        }

        public static bool GetMouseButtonDown(int button) {
            return button == 0 && MouseWentDown;
        }

        public static bool GetMouseButtonUp(int button) {
            return button == 0 && MouseWentUp;
        }

        /// <summary>
        /// Any other axis name gives 0 here, whereas Unity throws for an axis that is not set up in
        /// its input settings.
        /// </summary>
        public static float GetAxis(string axisName) {
            return axisName == "Mouse ScrollWheel" ? scroll : 0f;
        }
    }
}
