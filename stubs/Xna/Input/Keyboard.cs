// Stand-in for XNA Game Studio 3.1 (Windows-only, served by no registry): keys, the keyboard state, and the keyboard read from the key messages of the running Windows Forms program.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>
    /// The values are the Windows virtual-key codes.
    /// </summary>
    public enum Keys
    {
        None = 0,
        Back = 8,
        Tab = 9,
        Enter = 13,
        Escape = 27,
        Space = 32,
        PageUp = 33,
        PageDown = 34,
        Home = 36,
        Left = 37,
        Up = 38,
        Right = 39,
        Down = 40,
        Delete = 46,
        D0 = 48, D1 = 49, D2 = 50, D3 = 51, D4 = 52, D5 = 53, D6 = 54, D7 = 55, D8 = 56, D9 = 57,
        A = 65, B = 66, C = 67, D = 68, E = 69, F = 70, G = 71, H = 72, I = 73, J = 74, K = 75, L = 76, M = 77,
        N = 78, O = 79, P = 80, Q = 81, R = 82, S = 83, T = 84, U = 85, V = 86, W = 87, X = 88, Y = 89, Z = 90,
        Add = 107,
        Subtract = 109,
        F1 = 112, F2 = 113, F3 = 114, F4 = 115, F5 = 116, F6 = 117, F7 = 118, F8 = 119, F9 = 120, F10 = 121, F11 = 122, F12 = 123,
        LeftShift = 160,
        RightShift = 161,
        LeftControl = 162,
        RightControl = 163,
        LeftAlt = 164,
        RightAlt = 165,
        OemPlus = 187,
        OemMinus = 189,
    }

    public struct KeyboardState
    {
        private Keys[] pressedKeys;

        public KeyboardState(params Keys[] keys)
        {
            pressedKeys = (Keys[])keys.Clone();
        }

        public bool IsKeyDown(Keys key)
        {
            return pressedKeys != null && Array.IndexOf(pressedKeys, key) >= 0;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }
    }

    /// <summary>
    /// Sees every message of the program's message loop and keeps which keys are down, for
    /// Keyboard.GetState. The keys are one set for all instances (the one keyboard). Shift,
    /// Control and Alt count as the left keys. It never keeps a message from its window.
    /// </summary>
    public class KeyboardMessageFilter : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x100;
        private const int WM_KEYUP = 0x101;
        private const int WM_SYSKEYDOWN = 0x104;
        private const int WM_SYSKEYUP = 0x105;

        private static List<Keys> down = new List<Keys>();

        internal static Keys[] Down
        {
            get { return down.ToArray(); }
        }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN || m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP)
            {
                Keys key = (Keys)(m.WParam.ToInt64() & 0xFF);
                if (key == (Keys)16)
                    key = Keys.LeftShift;
                else if (key == (Keys)17)
                    key = Keys.LeftControl;
                else if (key == (Keys)18)
                    key = Keys.LeftAlt;

                if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
                {
                    if (!down.Contains(key))
                        down.Add(key);
                }
                else
                    down.Remove(key);
            }
            return false;
        }
    }

    public static class Keyboard
    {
        private static KeyboardMessageFilter filter;

        /// <summary>
        /// The first call installs the message filter, so keys pressed before it are not seen.
        /// </summary>
        public static KeyboardState GetState()
        {
            if (filter == null)
            {
                filter = new KeyboardMessageFilter();
                Application.AddMessageFilter(filter);
            }
            return new KeyboardState(KeyboardMessageFilter.Down);
        }
    }
}
