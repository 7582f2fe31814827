// Stand-in for the Unity engine: the host's side (scene lists, frames, input feed, reset).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

    public class DrawCall {
        public string Kind;
        public Rect Rect;
        public string Text;
        public string Tooltip;
        public string Texture;
        public string Style;
        public bool Enabled;
        public Color Color;
    }

    public static class Engine {
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Action<string> LevelLoader;

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        internal static readonly List<DrawCall> drawn = new List<DrawCall>();
        internal static GameObject floor;
        static long serial;
        static bool firstFrame;
        static string prefsFile;

        static Engine() {
            Reset();
        }

        public static string PrefsFile {
            get { return prefsFile; }
            set {
                prefsFile = value;
                if (value != null && File.Exists(value)) PlayerPrefs.Load(value);
            }
        }

        public static List<DrawCall> Drawn { get { return drawn; } }

        public static IEnumerable<GameObject> Objects {
            get {
                foreach (GameObject go in scene.ToArray()) {
                    if (!go.destroyed && go.inScene) yield return go;
                }
            }
        }

        public static void Reset() {
            foreach (GameObject go in scene) Kill(go);
            foreach (GameObject go in assets.Values) Kill(go);
            scene.Clear();
            components.Clear();
            assets.Clear();
            drawn.Clear();
            Resources.Clear();
            Time.Reset();
            Input.Reset();
            GUI.Reset();
            PlayerPrefs.Clear();
            prefsFile = null;
            Screen.Reset();
            LevelLoader = null;
            firstFrame = true;
            if (!(floor is null)) Kill(floor);
            floor = new GameObject("Floor", false);
        }

        static void Kill(GameObject go) {
            List<GameObject> tree = new List<GameObject>();
            go.CollectTree(tree);
            foreach (GameObject g in tree) {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
                g.inScene = false;
            }
        }

        public static void Frame() {
            Input.BeginFrame();
            Time.Advance();
            scene.RemoveAll(go => go.destroyed || !go.inScene);
            components.RemoveAll(c => c.destroyed || c.owner is null || !c.owner.inScene);

            if (firstFrame) {
                firstFrame = false;
                foreach (MonoBehaviour script in Scripts()) {
                    if (Lifecycle.Runs(script)) Lifecycle.Call(script, Hook.OnApplicationFocus);
                }
            }
            foreach (MonoBehaviour script in Scripts()) {
                if (!script.started && Lifecycle.Runs(script)) {
                    script.started = true;
                    Lifecycle.Call(script, Hook.Start);
                }
            }
            // FixedUpdate runs exactly once per frame, before Update, whereas Unity runs it as
            // many times as fixed-length steps fit into the elapsed time.
            Phase(Hook.FixedUpdate);
            Phase(Hook.Update);
            if (Input.MouseWentDown || Input.MouseWentUp) GUI.Pass(false);
            drawn.Clear();
            GUI.Pass(true);
            Input.EndFrame();
        }

        // A snapshot of the scene's scripts in creation order.
        internal static List<MonoBehaviour> Scripts() {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (Component c in components) {
                if (c is MonoBehaviour script) scripts.Add(script);
            }
            return scripts;
        }

        // Calls the method on every running script that has it; one whose Start is still due
        // (it became active during this frame) gets Start first.
        internal static void Phase(Hook method, Action before = null) {
            foreach (MonoBehaviour script in Scripts()) {
                if (Lifecycle.Find(script, method) == null || !Lifecycle.Runs(script)) continue;
                if (!script.started) {
                    script.started = true;
                    Lifecycle.Call(script, Hook.Start);
                    if (!Lifecycle.Runs(script)) continue;
                }
                before?.Invoke();
                Lifecycle.Call(script, method);
            }
        }

        public static void AddAsset(string path, GameObject prefab) {
            assets[Resources.Normalize(path)] = prefab;
            List<GameObject> tree = new List<GameObject>();
            prefab.CollectTree(tree);
            foreach (GameObject go in tree) go.inScene = false;
            scene.RemoveAll(go => !go.inScene);
            components.RemoveAll(c => c.owner is null || !c.owner.inScene);
        }

        public static void SetMousePosition(float x, float y) {
            Input.mouseGui = new Vector2(x, y);
        }

        public static void SetMouseButton(bool down) {
            Input.mouseWanted = down;
        }

        public static void SetKey(KeyCode key, bool down) {
            if (down) Input.keysWanted.Add(key);
            else Input.keysWanted.Remove(key);
        }

        public static void SetScroll(float delta) {
            Input.scroll = delta;
        }

        internal static long NextSerial() {
            return ++serial;
        }

        internal static void Join(GameObject go) {
            go.inScene = true;
            scene.Add(go);
            foreach (Component c in go.components) components.Add(c);
        }
    }
}
