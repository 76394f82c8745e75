// The editor as its start runs it (Form1 shown, frames from EditorControl.UpdateLoop), with keys
// handed to the keyboard's message filter as Windows Forms delivers them (and on to the view, as typed)
// and the mouse moved and clicked on the X display with xdotool.
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Editor;
using GameEngine;
using Microsoft.Xna.Framework;
using PhysicsEditor;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace Tests
{
    public sealed class EditorSession : IDisposable
    {
        static readonly Microsoft.Xna.Framework.Input.KeyboardMessageFilter keyboard = new Microsoft.Xna.Framework.Input.KeyboardMessageFilter();

        public readonly Form1 Form;
        public readonly EditorControl Editor;

        public EditorSession()
        {
            Form = new Form1();
            Form.Show();
            Form.Activate();
            Editor = Form.Controls.OfType<EditorControl>().Single();
            Editor.Focus();
            Frame();
        }

        public ForestHandler Forest
        {
            get { return Editor.forest; }
        }

        /// <summary>
        /// Lets Windows Forms handle what is waiting, then runs one frame of the editor.
        /// </summary>
        public void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                Application.DoEvents();
                EditorControl.UpdateLoop(null, EventArgs.Empty);
            }
        }

        public void Key(Keys key, bool down)
        {
            Message message = Message.Create(Editor.Handle, down ? 0x100 : 0x101, (IntPtr)(int)key, IntPtr.Zero);
            keyboard.PreFilterMessage(ref message);
            Frame();
        }

        /// <summary>
        /// Presses and releases a key as the message loop hands it on: to the message filters, then
        /// to the focused view's own key handling (which moves the focus on for a dialog key), one
        /// frame each.
        /// </summary>
        public void Type(Keys key)
        {
            foreach (int msg in new[] { 0x100, 0x101 })
            {
                Message message = Message.Create(Editor.Handle, msg, (IntPtr)(int)key, IntPtr.Zero);
                keyboard.PreFilterMessage(ref message);
                Editor.PreProcessControlMessage(ref message);
                Frame();
            }
        }

        /// <summary>
        /// Presses and releases a key, one frame each.
        /// </summary>
        public void Tap(Keys key)
        {
            Key(key, true);
            Key(key, false);
        }

        /// <summary>
        /// Moves the mouse to a point of the viewport, in its client coordinates.
        /// </summary>
        public void MouseTo(Vector2 point)
        {
            MouseTo(Editor.PointToScreen(new System.Drawing.Point((int)point.X, (int)point.Y)));
        }

        void MouseTo(System.Drawing.Point screen)
        {
            // xdotool's --sync waits for a motion that never comes when the pointer is already there.
            if (Control.MousePosition != screen)
                Xdotool("mousemove --sync " + screen.X + " " + screen.Y);
            Frame();
        }

        /// <summary>
        /// Presses (down) or lets go of a mouse button: 1 left, 2 middle, 3 right.
        /// </summary>
        public void Button(int button, bool down)
        {
            Xdotool((down ? "mousedown " : "mouseup ") + button);
            Frame();
        }

        public void Click(Vector2 point)
        {
            MouseTo(point);
            Button(1, true);
            Button(1, false);
        }

        /// <summary>
        /// An entry of the main window's menu, e.g. Menu("Tools", "MoveTool").
        /// </summary>
        public ToolStripMenuItem Menu(string menu, string item)
        {
            ToolStripMenuItem top = Form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == menu);
            return top.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == item);
        }

        /// <summary>
        /// Clicks an entry of the main window's menu on the X display: its menu, then the entry.
        /// </summary>
        public void ClickMenu(string menu, string item)
        {
            ToolStripMenuItem entry = Menu(menu, item);
            foreach (ToolStripItem part in new ToolStripItem[] { entry.OwnerItem, entry })
            {
                System.Drawing.Rectangle bounds = part.Bounds;
                MouseTo(part.Owner.PointToScreen(new System.Drawing.Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2)));
                Button(1, true);
                Button(1, false);
            }
        }

        /// <summary>
        /// Where a point of the world is drawn in the viewport.
        /// </summary>
        public Vector2 ScreenOf(Vector3 world)
        {
            // The matrices as the next frame will have them (a tool may have moved the camera).
            Editor.camera.UpdateCamera(null);
            Vector3 p = Editor.camera.Viewport.Project(world, Editor.camera.Projection, Editor.camera.View, Matrix.Identity);
            return new Vector2(p.X, p.Y);
        }

        static void Xdotool(string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
            }
        }

        public void Dispose()
        {
            Application.Idle -= new EventHandler(EditorControl.UpdateLoop);
            Form.Close();
            Form.Dispose();
            Application.DoEvents();
        }
    }
}
