// Stand-ins for UnityEngine's static services: Time, Debug, Screen, Application, SystemInfo,
// Cursor, LayerMask (headless engine stand-in).
using System;
using System.Linq;

namespace UnityEngine {
    /// <summary>
    /// Imitates Unity's static services with plain fields: the host moves time on through advance
    /// and clears it with reset, Debug writes through EngineHost and records errors, and the screen
    /// has a fixed size and mode list.
    /// </summary>
    public static class Time {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }
        internal static void advance(float dt) {
            frameCount++;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
        internal static void reset() { time = deltaTime = 0; timeScale = 1; frameCount = 0; }
    }

    public static class Debug {
        public static bool isDebugBuild { get { return EngineHost.debugBuild; } }
        public static void Log(object message) { EngineHost.write("[Log] " + message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { EngineHost.write("[Warning] " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { EngineHost.errors.Add("" + message); EngineHost.write("[Error] " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { LogError(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace); }
    }

    public struct Resolution {
        public int width;
        public int height;
        public int refreshRate;
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen;
        /// <summary>
        /// Gives the window size here, whereas Unity reports the desktop resolution when windowed.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        /// <summary>
        /// A fixed list, unlike Unity, which lists the monitor's modes.
        /// </summary>
        public static Resolution[] resolutions { get; } = new[] { res(1280, 720), res(1366, 768), res(1600, 900), res(1920, 1080), res(2560, 1440) };
        static Resolution res(int w, int h) { return new Resolution { width = w, height = h, refreshRate = 60 }; }
        /// <summary>
        /// Takes effect at once, unlike Unity, which switches when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }
    }


    public static class Application {
        public static int targetFrameRate = -1;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static void Quit() { Engine.quit(); }
    }

    public static class SystemInfo {
        public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
    }

    public static class Cursor {
        public static bool visible = true;
    }

    public struct LayerMask {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Interactable", "EditorPlane", "PieceInstance", "EditorBlocking" };
        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int mask) { return new LayerMask { m_Mask = mask }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
        public static int GetMask(params string[] layerNames) { return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l)); }
    }

    public enum SystemLanguage {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hugarian = 18
    }
}

namespace UnityEngine {
    public enum ShadowQuality { Disable, HardOnly, All }
    public enum ShadowResolution { Low, Medium, High, VeryHigh }
    /// Stand-in for UnityEngine.QualitySettings: values are held, nothing is rendered.
    public static class QualitySettings {
        public static int antiAliasing;
        public static ShadowQuality shadows = ShadowQuality.All;
        public static ShadowResolution shadowResolution = ShadowResolution.Medium;
        public static int vSyncCount = 1;
    }
}
