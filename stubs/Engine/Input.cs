// Stands in for UnityEngine.Input and KeyCode: keys, mouse buttons and axes that the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> _now = new HashSet<KeyCode>(), _before = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) => _now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _now.Contains(key) && !_before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !_now.Contains(key) && _before.Contains(key);

        public static float GetAxis(string axisName)
        {
            if (_axes.TryGetValue(axisName, out var v)) return v;
            // The keyboard axes jump straight between -1, 0 and 1 here, without Unity's smoothing,
            // and an unknown axis name gives 0 where Unity throws.
            if (axisName == "Horizontal") return Keys(KeyCode.D, KeyCode.RightArrow) - Keys(KeyCode.A, KeyCode.LeftArrow);
            if (axisName == "Vertical") return Keys(KeyCode.W, KeyCode.UpArrow) - Keys(KeyCode.S, KeyCode.DownArrow);
            return 0;
        }

        static float Keys(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1 : 0;

        internal static void NextFrame()
        {
            _before = _now;
            _now = new HashSet<KeyCode>(_held);
        }

        internal static void Clear()
        {
            _held.Clear();
            _now.Clear();
            _before.Clear();
            _axes.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
