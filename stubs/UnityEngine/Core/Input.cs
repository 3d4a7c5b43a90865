// Stand-in for the Unity engine: Input, Touch, TouchPhase, KeyCode. Plain replacement, not Unity's code.
// Host and tests feed the state through SetTouches, SetKey and SetMouse; each Step takes what was fed since the
// previous frame, and the Down/Up flags last that one frame. As on a phone, the first fed touch also moves the
// mouse and presses (Began/Moved/Stationary) or releases (Ended/Canceled) mouse button 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static partial class Input
    {
        sealed class Buttons
        {
            readonly HashSet<int> held = new HashSet<int>(), pendDown = new HashSet<int>(), pendUp = new HashSet<int>();
            HashSet<int> down = new HashSet<int>(), up = new HashSet<int>();

            public void Set(int id, bool on)
            {
                if (on ? held.Add(id) : held.Remove(id)) (on ? pendDown : pendUp).Add(id);
            }

            public void NextFrame()
            {
                down = new HashSet<int>(pendDown); up = new HashSet<int>(pendUp);
                pendDown.Clear(); pendUp.Clear();
            }

            public bool Held(int id) => held.Contains(id) || down.Contains(id);
            public bool Down(int id) => down.Contains(id);
            public bool Up(int id) => up.Contains(id);
            public void Clear() { held.Clear(); pendDown.Clear(); pendUp.Clear(); down.Clear(); up.Clear(); }
        }

        static readonly Buttons s_Keys = new Buttons(), s_Mouse = new Buttons();
        static Touch[] s_Touches = new Touch[0], s_Fed;

        public static Vector3 mousePosition { get; private set; }
        public static Touch[] touches => (Touch[])s_Touches.Clone();

        public static bool GetKeyDown(KeyCode key) => s_Keys.Down((int)key);
        public static bool GetMouseButton(int button) => s_Mouse.Held(button);
        public static bool GetMouseButtonDown(int button) => s_Mouse.Down(button);
        public static bool GetMouseButtonUp(int button) => s_Mouse.Up(button);

        /// <summary>The touches of the next frame. Began/Moved turn Stationary on later frames and Ended/Canceled
        /// touches are gone, until the next SetTouches.</summary>
        public static void SetTouches(params Touch[] touches) => s_Fed = (Touch[])(touches ?? new Touch[0]).Clone();

        public static void SetKey(KeyCode key, bool down) => s_Keys.Set((int)key, down);

        public static void SetMouse(Vector3 position, int button, bool down)
        {
            mousePosition = position;
            s_Mouse.Set(button, down);
        }

        internal static void NextFrame()
        {
            s_Keys.NextFrame();
            if (s_Fed != null)
            {
                s_Touches = s_Fed;
                s_Fed = null;
                if (s_Touches.Length > 0)
                {
                    var t = s_Touches[0];
                    SetMouse(t.position, 0, t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
                }
                s_Mouse.NextFrame();
                return;
            }
            s_Mouse.NextFrame();
            var kept = new List<Touch>();
            foreach (var t in s_Touches)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                var n = t; n.phase = TouchPhase.Stationary; kept.Add(n);
            }
            s_Touches = kept.ToArray();
        }

        internal static void Reset()
        {
            s_Keys.Clear(); s_Mouse.Clear();
            s_Touches = new Touch[0]; s_Fed = null;
            mousePosition = Vector3.zero;
        }
    }
}
