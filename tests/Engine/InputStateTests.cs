/*
 * Tests InputState's per-frame edges. A key or button counts as Pressed only in the Update that
 * first sees it down, and as Released only in the Update that first sees it up, while IsKeyDown
 * follows the held state. Keys arrive as window messages through a KeyboardMessageFilter, and the
 * mouse is driven on the X display with xdotool over a shown form. Reset clears held keys and
 * mouse movement.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using GameEngine.ScreenSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests.Engine
{
    public class InputStateTests
    {
        static readonly KeyboardMessageFilter keyboard = new KeyboardMessageFilter();

        static void Key(Keys key, bool down)
        {
            // Sends a key-down (0x100) or key-up (0x101) message carrying the key code, then runs
            // one Update so the change becomes visible.
            Message message = Message.Create(IntPtr.Zero, down ? 0x100 : 0x101, (IntPtr)(int)key, IntPtr.Zero);
            keyboard.PreFilterMessage(ref message);
            InputState.Update();
        }

        static void Mouse(string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
                process.WaitForExit();
            // Pumps messages several times so the pointer motion or button reaches Windows Forms
            // before Update samples it.
            for (int i = 0; i < 5; i++)
                Application.DoEvents();
            InputState.Update();
        }

        [Fact]
        public void KeysAndButtonsArePressedHeldAndReleasedFrameByFrame()
        {
            InputState.Reset();
            Key(Keys.A, true);
            Assert.True(InputState.KeyPressed(Keys.A) && InputState.IsKeyDown(Keys.A) && !InputState.KeyReleased(Keys.A));
            InputState.Update();
            Assert.True(!InputState.KeyPressed(Keys.A) && InputState.IsKeyDown(Keys.A));
            Key(Keys.A, false);
            Assert.True(InputState.KeyReleased(Keys.A) && !InputState.IsKeyDown(Keys.A));
            InputState.Update();
            Assert.False(InputState.KeyReleased(Keys.A));

            using (Form form = new Form { StartPosition = FormStartPosition.Manual, Location = new System.Drawing.Point(0, 0), Size = new System.Drawing.Size(400, 400) })
            {
                form.Show();
                Mouse("mousemove --sync 100 100");
                Mouse("mousemove --sync 130 90");
                // Moving from (100, 100) to (130, 90) reads as (30, -10) in one Update. The next
                // Update without motion reads zero.
                Assert.Equal(new Vector2(30, -10), InputState.MouseMovement);
                Mouse("mousedown 1");
                Assert.True(InputState.MousePressed(MouseButton.LeftButton) && !InputState.MousePressed(MouseButton.Right));
                InputState.Update();
                Assert.True(!InputState.MousePressed(MouseButton.Left) && InputState.MouseState.LeftButton == Microsoft.Xna.Framework.Input.ButtonState.Pressed);
                Assert.Equal(Vector2.Zero, InputState.MouseMovement);
                Mouse("mouseup 1");
                Assert.True(InputState.MouseReleased(MouseButton.Left));
                Mouse("mousedown 3");
                Assert.True(InputState.MousePressed(MouseButton.RightButton) && !InputState.MousePressed(MouseButton.Left));
                Mouse("mouseup 3");
                Assert.True(InputState.MouseReleased(MouseButton.Right));
            }

            // A key still held when Reset runs is forgotten, not reported as released.
            Key(Keys.W, true);
            InputState.Reset();
            Assert.False(InputState.IsKeyDown(Keys.W) || InputState.KeyReleased(Keys.W));
            Assert.Equal(Vector2.Zero, InputState.MouseMovement);
            Key(Keys.W, false);
        }
    }
}
