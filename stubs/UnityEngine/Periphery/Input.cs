// Stand-in for Unity's Input, Touch and TouchPhase: touches and the mouse (left button) as the host sets them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Touch(Vector2 position, TouchPhase phase, int fingerId = 0)
        {
            this.position = position;
            this.phase = phase;
            this.fingerId = fingerId;
            deltaPosition = Vector2.zero;
        }

        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Touch[] current = new Touch[0];
        static Vector3 mouse;
        static bool pressed, down, up;

        public static Touch[] touches => (Touch[])current.Clone();
        public static Touch GetTouch(int index) => current[index];

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => button == 0 && pressed;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        // For the host, before the frame that should see them.
        public static void SetTouches(params Touch[] touches) => current = (Touch[])(touches ?? new Touch[0]).Clone();

        // For the host: a change of pressed makes GetMouseButtonDown/Up true for the next frame.
        public static void SetMouse(Vector3 position, bool pressed)
        {
            mouse = position;
            if (pressed != Input.pressed) { down |= pressed; up |= !pressed; }
            Input.pressed = pressed;
        }

        // Called by the frame loop at the end of each frame: the Down/Up flags drop; a touch that the frame saw
        // begin or move becomes Stationary (delta zero) and one that ended or was cancelled goes away, so a touch
        // set once is held until the host sets the next phase.
        public static void NextFrame()
        {
            down = up = false;
            var next = new List<Touch>();
            foreach (var t in current)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                var held = t;
                held.phase = TouchPhase.Stationary;
                held.deltaPosition = Vector2.zero;
                next.Add(held);
            }
            current = next.ToArray();
        }
    }
}
