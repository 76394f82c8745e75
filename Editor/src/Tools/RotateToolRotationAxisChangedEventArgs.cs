/*
 * Event data for a change of rotation axis: it carries the old and new Axis, set once by the
 * constructor and read-only after that.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameEngine;
using GameEngine.Helpers;
using GameEngine.Cameras;
using GameEngine.ScreenSystem;
using GameEngine.Xml;

using Editor.Data;

namespace Editor.Tools
{
    public class RotateToolRotationAxisChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The constructor overwrites both fields, so these None defaults never reach a reader.
        /// </summary>
        private Axis oldAxis = Axis.None;
        private Axis newAxis = Axis.None;

        public Axis OldAxis
        {
            get { return oldAxis; }
        }

        public Axis NewAxis
        {
            get { return newAxis; }
        }

        public RotateToolRotationAxisChangedEventArgs(Axis oldAxis, Axis newAxis)
        {
            this.oldAxis = oldAxis;
            this.newAxis = newAxis;
        }
    }
}
