// Stand-in for Unity's Input, Touch and TouchPhase: touches and the mouse (left button) as the host sets them, the
// mouse simulated by the first touch, and the mouse messages that Unity sends to the collider under the mouse.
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

        // As in Unity, the first touch simulates the mouse: while there is one, the mouse is there and pressed.
        public static Vector3 mousePosition => current.Length > 0 ? (Vector3)current[0].position : mouse;
        public static bool GetMouseButton(int button) => button == 0 && (current.Length > 0 ? !Lifted(current[0]) : pressed);
        public static bool GetMouseButtonDown(int button) => button == 0 && (current.Length > 0 ? current[0].phase == TouchPhase.Began : down);
        public static bool GetMouseButtonUp(int button) => button == 0 && (current.Length > 0 ? Lifted(current[0]) : up);
        static bool Lifted(Touch t) => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled;

        // For the host, before the frame that should see them.
        public static void SetTouches(params Touch[] touches) => current = (Touch[])(touches ?? new Touch[0]).Clone();

        // For the host: a change of pressed makes GetMouseButtonDown/Up true for the next frame.
        public static void SetMouse(Vector3 position, bool pressed)
        {
            mouse = position;
            if (pressed != Input.pressed) { down |= pressed; up |= !pressed; }
            Input.pressed = pressed;
        }

        static GameObject over, pressedOn;

        // Called by the frame loop before the updates: OnMouseDown to the object under the mouse when the button goes
        // down, OnMouseDrag to it while the button is held, OnMouseUp when it is let go, and OnMouseExit to the object
        // the mouse leaves.
        internal static void SendMouseEvents()
        {
            var hit = Camera.ObjectUnder(mousePosition, Camera.allCameras);
            if (over && over != hit) UnityHost.SendMessage(over, "OnMouseExit");
            over = hit;
            if (GetMouseButtonDown(0))
            {
                pressedOn = hit;
                if (hit) UnityHost.SendMessage(hit, "OnMouseDown");
            }
            else if (GetMouseButton(0) && pressedOn) UnityHost.SendMessage(pressedOn, "OnMouseDrag");
            if (GetMouseButtonUp(0) && pressedOn)
            {
                UnityHost.SendMessage(pressedOn, "OnMouseUp");
                pressedOn = null;
            }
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
