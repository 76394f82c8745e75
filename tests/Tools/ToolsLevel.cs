// The tools' test level (four boxes on the ground) opened in an editor session, and mouse drags.
using System;
using System.IO;
using GameEngine.Xml;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests.Tools
{
    static class ToolsLevel
    {
        public static EditorSession Open()
        {
            EditorSession session = new EditorSession();
            session.Form.OpenLevel(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Tools", "Level.xml"));
            session.Frame(2);
            return session;
        }

        public static ModelNode Node(this EditorSession session, string name)
        {
            return (ModelNode)session.Forest.Map[name];
        }

        public static Vector2 ScreenOf(this EditorSession session, string name)
        {
            return session.ScreenOf(session.Node(name).WorldPosition);
        }

        /// <summary>
        /// Presses the left button at from, moves to to, lets go there.
        /// </summary>
        public static void Drag(this EditorSession session, Vector2 from, Vector2 to)
        {
            session.MouseTo(from);
            session.Button(1, true);
            session.MouseTo(to);
            session.Button(1, false);
        }

        /// <summary>
        /// Drags from where the node is drawn by so many pixels.
        /// </summary>
        public static void DragFrom(this EditorSession session, string name, int x, int y)
        {
            Vector2 from = session.ScreenOf(name);
            session.Drag(from, from + new Vector2(x, y));
        }

        /// <summary>
        /// Drags a selection box around Middle and Right.
        /// </summary>
        public static void BoxMiddleAndRight(this EditorSession session)
        {
            session.Drag(session.ScreenOf(new Vector3(-80, 0, 80)), session.ScreenOf(new Vector3(280, 0, -80)));
        }

        public static void Select(this EditorSession session, string name)
        {
            session.Click(session.ScreenOf(name));
        }

        public static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.InRange(Vector3.Distance(expected, actual), 0f, 0.01f);
        }

        /// <summary>
        /// The same turn (q and -q are one rotation).
        /// </summary>
        public static void Near(Quaternion expected, Quaternion actual)
        {
            Assert.InRange(System.Math.Abs(expected.X * actual.X + expected.Y * actual.Y + expected.Z * actual.Z + expected.W * actual.W), 0.9999f, 1.0001f);
        }

        public static string Active(this EditorSession session)
        {
            return session.Editor.ToolHandler.ActiveTool.Name;
        }
    }
}
