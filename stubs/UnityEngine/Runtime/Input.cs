// Stand-in for UnityEngine.Input (headless engine stand-in): keys and mouse set by EngineHost for
// the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public enum KeyCode {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<Action> pending = new List<Action>();
        static readonly HashSet<KeyCode> releaseNext = new HashSet<KeyCode>();
        static Vector3 nextMouse;
        public static Vector3 mousePosition { get; private set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(keyForName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(keyForName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(keyForName(name)); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        static readonly Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase) {
            { "space", KeyCode.Space }, { "return", KeyCode.Return }, { "enter", KeyCode.Return }, { "escape", KeyCode.Escape },
            { "backspace", KeyCode.Backspace }, { "tab", KeyCode.Tab }, { "delete", KeyCode.Delete },
            { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow },
            { "left shift", KeyCode.LeftShift }, { "right shift", KeyCode.RightShift }, { "left ctrl", KeyCode.LeftControl },
            { "right ctrl", KeyCode.RightControl }, { "left alt", KeyCode.LeftAlt }, { "right alt", KeyCode.RightAlt },
            { "left cmd", KeyCode.LeftCommand }, { "right cmd", KeyCode.RightCommand }
        };

        /// A key by the engine's input name ("w", "space", "left shift") or by its KeyCode name.
        public static KeyCode keyForName(string name) {
            if (names.TryGetValue(name, out KeyCode key)) return key;
            if (name.Length == 1 && char.IsLetter(name[0])) return KeyCode.A + (char.ToLowerInvariant(name[0]) - 'a');
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            if (Enum.TryParse(name.Replace(" ", ""), true, out key)) return key;
            // The keypad names, such as "[1]", which Unity accepts, are not known in this stub and
            // throw here.
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        internal static void tap(KeyCode key) { pending.Add(() => { press(key); releaseNext.Add(key); }); }
        internal static void setHeld(KeyCode key, bool isDown) { pending.Add(() => { if (isDown) press(key); else release(key); }); }
        internal static void moveMouse(Vector3 position) { nextMouse = position; }
        static void press(KeyCode key) { if (held.Add(key)) down.Add(key); }
        static void release(KeyCode key) { if (held.Remove(key)) up.Add(key); }

        internal static void beginFrame() {
            down.Clear(); up.Clear();
            foreach (KeyCode key in releaseNext) release(key);
            releaseNext.Clear();
            foreach (Action a in pending) a();
            pending.Clear();
            mousePosition = nextMouse;
        }
        internal static void reset() { held.Clear(); down.Clear(); up.Clear(); pending.Clear(); releaseNext.Clear(); nextMouse = mousePosition = Vector3.zero; }
    }
}
