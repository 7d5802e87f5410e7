// Stand-in for UnityEngine.Input (Unity engine): keys, mouse buttons, mouse position and axes, set by the host one frame at a time.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static Vector3 s_mousePosition;
        static Vector3 s_lastMousePosition;
        static Vector2 s_scroll;

        static Input()
        {
            Engine.OnFrameEnd += EndFrame;
            Engine.OnReset += Clear;
        }

        public static Vector3 mousePosition => s_mousePosition;
        public static Vector2 mouseScrollDelta => s_scroll;

        public static bool GetKey(KeyCode key) => s_held.Contains(key) || s_down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);

        public static bool GetMouseButton(int button) => GetKey(MouseKey(button));
        public static bool GetMouseButtonDown(int button) => GetKeyDown(MouseKey(button));

        /// <summary>The only button src asks for is "Cancel", on Escape.</summary>
        public static bool GetButtonDown(string buttonName) => buttonName == "Cancel" && GetKeyDown(KeyCode.Escape);

        /// <summary>"Mouse X" and "Mouse Y": the mouse's move since the last frame in pixels; "Mouse ScrollWheel": the wheel's turn in notches.</summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X":
                    return s_mousePosition.x - s_lastMousePosition.x;
                case "Mouse Y":
                    return s_mousePosition.y - s_lastMousePosition.y;
                case "Mouse ScrollWheel":
                    return s_scroll.y;
                default:
                    return 0f;
            }
        }

        /// <summary>Stub-only: the key is down for the next frame (GetKeyDown and GetKey true).</summary>
        public static void PressKey(KeyCode key)
        {
            if (!s_held.Contains(key))
            {
                s_down.Add(key);
            }
        }

        /// <summary>Stub-only: holds the key down from the next frame on, or releases it.</summary>
        public static void HoldKey(KeyCode key, bool held)
        {
            if (held && s_held.Add(key))
            {
                s_down.Add(key);
            }
            else if (!held)
            {
                s_held.Remove(key);
            }
        }

        /// <summary>Stub-only: mouse button 0 (left) or 1 (right) is clicked in the next frame.</summary>
        public static void ClickMouse(int button) => PressKey(MouseKey(button));

        /// <summary>Stub-only: moves the mouse to a screen point (pixels, origin bottom-left); "Mouse X/Y" give the move next frame.</summary>
        public static void SetMousePosition(Vector3 position)
        {
            s_mousePosition = position;
        }

        /// <summary>Stub-only: turns the wheel by notches for the next frame (positive is up).</summary>
        public static void Scroll(float notches)
        {
            s_scroll = new Vector2(0f, notches);
        }

        static KeyCode MouseKey(int button) => KeyCode.Mouse0 + button;

        static void EndFrame()
        {
            s_down.Clear();
            s_scroll = Vector2.zero;
            s_lastMousePosition = s_mousePosition;
        }

        static void Clear()
        {
            s_held.Clear();
            s_down.Clear();
            s_scroll = Vector2.zero;
            s_mousePosition = Vector3.zero;
            s_lastMousePosition = Vector3.zero;
        }
    }
}
