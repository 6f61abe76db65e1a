// Stand-in for the game engine's input (not the engine itself): the host (the example or a test)
// says which keys and mouse button are held and where the pointer is; the scripts read them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Tab,
        Return,
        Space,
        Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, D, E, F, Q, S, W, X, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        LeftShift
    }

    public static class Input
    {
        private static HashSet<KeyCode> _held = new HashSet<KeyCode>(), _heldLastFrame = new HashSet<KeyCode>();
        private static bool _mouseHeld, _mouseHeldLastFrame;

        /// <summary>
        /// Screen pixels from the bottom left; the host sets it.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// The keys held from the next frame on; all others are released.
        /// </summary>
        public static void Hold(params KeyCode[] keys) => _held = new HashSet<KeyCode>(keys);

        public static void HoldMouseButton(bool held) => _mouseHeld = held;

        public static bool GetKey(KeyCode key) => _held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => _held.Contains(key) && !_heldLastFrame.Contains(key);

        public static bool GetMouseButtonDown(int button) => button == 0 && _mouseHeld && !_mouseHeldLastFrame;

        internal static bool MouseButtonReleased => _mouseHeldLastFrame && !_mouseHeld;

        /// <summary>
        /// -1, 0 or 1 from A/D and S/W or the arrow keys.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal"
            ? Axis(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow)
            : Axis(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);

        private static float Axis(KeyCode plus, KeyCode plusArrow, KeyCode minus, KeyCode minusArrow) =>
            (GetKey(plus) || GetKey(plusArrow) ? 1f : 0f) - (GetKey(minus) || GetKey(minusArrow) ? 1f : 0f);

        internal static void EndFrame()
        {
            _heldLastFrame = new HashSet<KeyCode>(_held);
            _mouseHeldLastFrame = _mouseHeld;
        }

        internal static void Reset()
        {
            _held.Clear();
            _heldLastFrame.Clear();
            _mouseHeld = _mouseHeldLastFrame = false;
            mousePosition = Vector3.zero;
        }
    }
}
