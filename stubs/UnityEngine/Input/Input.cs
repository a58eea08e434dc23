// Stand-in for UnityEngine.Input and KeyCode. There is no keyboard, mouse or touch screen here: the
// host's typed input and the tests are the input device, through the setters below. The same table
// answers ControlFreak2's CF2Input.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly Switches<string> s_Buttons = new Switches<string>();
        static readonly Switches<KeyCode> s_Keys = new Switches<KeyCode>();
        static readonly Switches<int> s_Mouse = new Switches<int>();

        static Input()
        {
            EngineLoop.OnReset += () => { s_Axes.Clear(); s_Buttons.Clear(); s_Keys.Clear(); s_Mouse.Clear(); };
        }

        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetKeyDown(KeyCode key) => s_Keys.Down(key);

        // ---- The input device: set by the host's typed input and by the tests. A change is seen from
        // the next frame on: Down/Up are true during that one frame, Get while held. Axes hold until set again.

        /// <summary>Input device: sets an axis ("Horizontal", "Mouse X"...), 0 unless set.</summary>
        public static void SetAxis(string axisName, float value) => s_Axes[axisName] = value;
        /// <summary>Input device: presses or releases a named button ("Fire1", "Jump"...).</summary>
        public static void SetButton(string buttonName, bool pressed) => s_Buttons.Set(buttonName, pressed);
        /// <summary>Input device: presses or releases a key.</summary>
        public static void SetKey(KeyCode key, bool pressed) => s_Keys.Set(key, pressed);
        /// <summary>Input device: presses or releases a mouse button (0 left, 1 right, 2 middle).</summary>
        public static void SetMouseButton(int button, bool pressed) => s_Mouse.Set(button, pressed);

        // Read by ControlFreak2's CF2Input.
        internal static bool Button(string name) => s_Buttons.Held(name);
        internal static bool ButtonDown(string name) => s_Buttons.Down(name);
        internal static bool ButtonUp(string name) => s_Buttons.Up(name);
        internal static bool MouseButtonDown(int button) => s_Mouse.Down(button);

        // Held state per key, with the frame from which its last change is seen.
        sealed class Switches<TKey>
        {
            struct State { public bool Held, Before; public int Frame; }
            readonly Dictionary<TKey, State> m_States = new Dictionary<TKey, State>();

            public void Set(TKey key, bool pressed)
            {
                bool now = Held(key);
                if (now == pressed && !Pending(key)) return;
                m_States[key] = new State { Held = pressed, Before = now, Frame = Time.frameCount + 1 };
            }

            bool Pending(TKey key) => m_States.TryGetValue(key, out State s) && Time.frameCount < s.Frame;

            public bool Held(TKey key)
            {
                if (!m_States.TryGetValue(key, out State s)) return false;
                return Time.frameCount >= s.Frame ? s.Held : s.Before;
            }

            public bool Down(TKey key) => m_States.TryGetValue(key, out State s) && Time.frameCount == s.Frame && s.Held && !s.Before;
            public bool Up(TKey key) => m_States.TryGetValue(key, out State s) && Time.frameCount == s.Frame && !s.Held && s.Before;
            public void Clear() => m_States.Clear();
        }
    }

    /// <summary>The keys the game reads, with the engine's values.</summary>
    public enum KeyCode { Space = 32, Alpha1 = 49, Alpha2 = 50, G = 103 }
}
