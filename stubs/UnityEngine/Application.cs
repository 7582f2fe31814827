// Stand-in for the Unity engine: time, screen, application (language, level loading).

namespace UnityEngine {

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; }
        public static float fixedDeltaTime { get; set; }

        internal static void Reset() {
            timeScale = 1f;
            time = 0f;
            deltaTime = 1f / 30f;
            fixedDeltaTime = deltaTime;
        }

        internal static void Advance() {
            // Every frame lasts exactly a thirtieth of a second times timeScale, unlike Unity,
            // which measures the real time since the last frame.
            deltaTime = 1f / 30f * timeScale;
            time += deltaTime;
            fixedDeltaTime = deltaTime;
        }
    }

    public struct Resolution {
        public int width;
        public int height;
    }

    public static class Screen {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }

        public static Resolution currentResolution {
            get { return new Resolution { width = width, height = height }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen) {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset() {
            SetResolution(1280, 720, false);
        }
    }

    public enum SystemLanguage {
        English,
        Russian
    }

    public static class Application {
        /// <summary>
        /// Always English here; Unity reports the system's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static void LoadLevelAdditive(string name) {
            Engine.LevelLoader?.Invoke(name);
        }
    }
}
