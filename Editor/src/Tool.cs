/*
 * Base class for editor tools that share an OrthoOrbitCamera and a ToolHandler. Subclasses
 * override the virtual hooks. The default HandleInput passes enabledControls to EnableControls,
 * which tests each flag of the Controls enum and calls the matching routine. Each routine reads
 * the static GameEngine.ScreenSystem.InputState when it runs. Depending on the routine, it moves,
 * orbits, pans or zooms the camera, switches the camera mode, or asks the tool handler to select a
 * tool by index. A nested event-args class carries a boolean for a helper-grid visibility change.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using GameEngine;
using GameEngine.Cameras;
using GameEngine.ScreenSystem;
using ScreenSystem = GameEngine.ScreenSystem;
using GameEngine.Xml;

using Editor.Data;
using Editor.Tools;

namespace Editor
{
    public abstract class Tool
    {
        #region Enums

        /// <summary>
        /// Six single-bit flags, one per input routine, plus combinations of them.
        /// </summary>
        [Flags]
        public enum Controls
        {
            CameraXYZ = 1 << 0,
            CameraOrbit = 1 << 1,
            MousePanning = 1 << 2,
            CameraToggle = 1 << 3,
            MouseScroll = 1 << 4,
            ToolShortcuts= 1 << 5,


            /// <summary>
            /// Camera and Mouse overlap on MousePanning, so combining or subtracting them affects
            /// that bit in both.
            /// </summary>
            Camera = CameraXYZ | CameraOrbit | MousePanning | CameraToggle,
            Mouse = MousePanning | MouseScroll,
            /// <summary>
            /// (1 &lt;&lt; 10) - 1 = 1023, which sets bits 0 to 9. That covers all six defined
            /// flags plus four bits that no routine tests.
            /// </summary>
            All = (1 << 10) - 1
        }
        #endregion

        #region Fields

        protected OrthoOrbitCamera camera;
        protected ToolHandler toolHandler;

        #endregion

        #region Properties
        /// <summary>
        /// The name of the tool.
        /// </summary>
        public string Name = "UnnamedTool";
        #endregion

        #region Init
        /// <summary>
        /// Starts as All, so an unmodified tool runs every camera routine and the tool shortcuts in
        /// HandleInput.
        /// </summary>
        public Tool.Controls enabledControls = Tool.Controls.All;

        /// <summary>
        /// Creates a new tool.
        /// </summary>
        /// <param name="camera">the camera controlled by the tool.</param>
        /// <param name="handler">the tool handler.</param>
        public Tool(OrthoOrbitCamera camera, ToolHandler handler)
        {
            this.camera = camera;
            this.toolHandler = handler;
        }

        #endregion

        #region Virtual Methods

        /// <summary>
        /// Loads the content for the tool.
        /// </summary>
        /// <param name="content">the content manager.</param>
        public abstract void LoadContent(ContentManager content);

        /// <summary>
        /// Allows the tool to handle input.
        /// </summary>
        /// <param name="gameTime">the game time.</param>
        public virtual void HandleInput(GameTime gameTime)
        {
            // A subclass that overrides HandleInput without calling this base method gets no
            // camera or shortcut handling unless it calls EnableControls itself.
            EnableControls(enabledControls);
        }
        
        /// <summary>
        /// Allows the tool to update itself.
        /// </summary>
        /// <param name="gameTime">the game time.</param>
        public virtual void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Draws the tool.
        /// </summary>
        /// <param name="drawInfo">the draw info.</param>
        public virtual void Draw(DrawInfo drawInfo)
        {
        }

        /// <summary>
        /// Draws 2D elements for the tool
        /// </summary>
        /// <param name="spriteBatch">the sprite batch.</param>
        /// <param name="drawInfo">the draw info.</param>
        public virtual void Draw2D(SpriteBatch spriteBatch, DrawInfo drawInfo)
        {

        }

        public virtual void ToolStart()
        {

        }

        public virtual void ToolEnd()
        {

        }
        #endregion

        #region Camera

        /// <summary>
        /// Moves the camera by 1 unit for each call while an arrow key is held. Left raises X and
        /// Right lowers it; Up raises Y and Down lowers it.
        /// </summary>
        public void CameraXYZ()
            {
                if (ScreenSystem.InputState.KeyboardState.IsKeyDown(Keys.Left)) // left
                    camera.Position.X += 1.0f;
                if (ScreenSystem.InputState.KeyboardState.IsKeyDown(Keys.Right))  // RIGHT
                    camera.Position.X -= 1.0f;
                if (ScreenSystem.InputState.KeyboardState.IsKeyDown(Keys.Down))  // down
                    camera.Position.Y -= 1.0f;
                if (ScreenSystem.InputState.KeyboardState.IsKeyDown(Keys.Up))  // up
                    camera.Position.Y += 1.0f;
            }

            public void CameraOrbit()
            {
                // Orbit amount applied per call while a key is held. A and D pass it as the first
                // argument, W and S as the second.
                float speed = 0.03f;

                if (ScreenSystem.InputState.KeyboardState.IsKeyDown(Keys.A))
                    camera.Orbit(-speed, 0);
                if (ScreenSystem.InputState.KeyboardState.IsKeyDown(Keys.D))
                    camera.Orbit(speed, 0);
                if (ScreenSystem.InputState.KeyboardState.IsKeyDown(Keys.W))
                    camera.Orbit(0, -speed);
                if (ScreenSystem.InputState.KeyboardState.IsKeyDown(Keys.S))
                    camera.Orbit(0, speed);
            }

            public void MousePanning()
            {
                // Panning and orbiting happen only while the middle mouse button is held.
                if (ScreenSystem.InputState.MouseState.MiddleButton == ButtonState.Pressed)
                {
                    // Left alt test
                    if (ScreenSystem.InputState.KeyboardState.IsKeyDown(Keys.LeftAlt))
                    {
                        // Middle drag with Left Alt orbits around the first selected 3D node if
                        // there is one, otherwise around the camera target.
                        ObjectNode node = toolHandler.Selection.GetFirstSelected3D();
                        if (node == null)
                        {
                            // With no selection only the position moves around the target. Mouse
                            // movement is scaled by -0.01, so a 10-pixel move right gives -0.1.
                            camera.Position = OrthoOrbitCamera.Orbit(camera.Position,
                                camera.Target,
                                (-ScreenSystem.InputState.MouseMovement.X) * 0.01f,
                                (-ScreenSystem.InputState.MouseMovement.Y) * 0.01f);
                        }
                        else
                        {
                            // Position and target are orbited by the same amounts about the node,
                            // so the node stays the pivot and the camera keeps facing relative to
                            // it.
                            camera.Position = OrthoOrbitCamera.Orbit(camera.Position,
                                node.WorldPosition,
                                (-ScreenSystem.InputState.MouseMovement.X) * 0.01f,
                                (-ScreenSystem.InputState.MouseMovement.Y) * 0.01f);

                            camera.Target = OrthoOrbitCamera.Orbit(camera.Target,
                                node.WorldPosition,
                                (-ScreenSystem.InputState.MouseMovement.X) * 0.01f,
                                (-ScreenSystem.InputState.MouseMovement.Y) * 0.01f);

                        }
                        // Returning here keeps an Alt-drag from also panning the camera below.
                        return;
                    }

                    // X is negated and Y kept, so a mouse movement of (4, -2) pushes the camera
                    // along (-4, -2, 0).
                    Vector3 pushDirection = new Vector3(ScreenSystem.InputState.MouseMovement.X * -1f,ScreenSystem.InputState.MouseMovement.Y * 1f, 0);
                    camera.PushInDirection(pushDirection);
                } 
            }


            
        public void CameraToggle()
            {

                // Each press of Backspace flips between perspective and the top-down orthographic
                // preset.
                if (ScreenSystem.InputState.KeyPressed(Keys.Back))
                {
                    if (camera.Mode == CameraMode.Perspective)
                    {
                        // The top-down preset looks from Y = 250 straight down at the origin.
                        // Since the view direction is along Y, Up is set to -Z instead of Y.
                        camera.SetMode(CameraMode.Ortho2D);
                        camera.Target = Vector3.Zero;
                        camera.Position = new Vector3(0, 250, 0);
                        camera.Up = -Vector3.UnitZ;

                    }
                    else
                    {
                        // Perspective preset: raised and pulled back along Z, looking at a point
                        // 125 units along Z.
                        camera.SetMode(CameraMode.Perspective);
                        camera.Target = new Vector3(0, 0, 125);
                        camera.Up = Vector3.Up;
                        camera.Position = new Vector3(0, 1250, 1250);
                    }
                }

            }

        public void MouseScroll()
        {
            // Zero scroll is skipped. Otherwise zoom gets half the scroll amount, so a movement of
            // 2 gives Zoom(1.0).
            if (ScreenSystem.InputState.ScrollMovement != 0)
            {
                camera.Zoom(ScreenSystem.InputState.ScrollMovement * 0.5f);
            }

        }

        public void ToolShortcuts()
        {
            // Number keys 1 to 9 select tool indices 0 to 8 and key 0 selects index 9. Each acts
            // on release. If several are released together, SelectTool is called for each in key
            // order.
            if (ScreenSystem.InputState.KeyReleased(Keys.D1))
            {
                toolHandler.SelectTool(0);
            }

            if (ScreenSystem.InputState.KeyReleased(Keys.D2))
            {
                toolHandler.SelectTool(1);
            }

            if (ScreenSystem.InputState.KeyReleased(Keys.D3))
            {
                toolHandler.SelectTool(2);
            }

            if (ScreenSystem.InputState.KeyReleased(Keys.D4))
            {
                toolHandler.SelectTool(3);
            }

            if (ScreenSystem.InputState.KeyReleased(Keys.D5))
            {
                toolHandler.SelectTool(4);
            }

            if (ScreenSystem.InputState.KeyReleased(Keys.D6))
            {
                toolHandler.SelectTool(5);
            }

            if (ScreenSystem.InputState.KeyReleased(Keys.D7))
            {
                toolHandler.SelectTool(6);
            }

            if (ScreenSystem.InputState.KeyReleased(Keys.D8))
            {
                toolHandler.SelectTool(7);
            }

            if (ScreenSystem.InputState.KeyReleased(Keys.D9))
            {
                toolHandler.SelectTool(8);
            }

            if (ScreenSystem.InputState.KeyReleased(Keys.D0))
            {
                toolHandler.SelectTool(9);
            }
        }


        #endregion

        #region Control handling
        public void EnableControls(Controls controls)
        {
            EnableControls(controls, false);
        }

        /// <summary>
        /// With exclusive set, the mask is inverted so every routine not named runs. For example,
        /// EnableControls(Controls.CameraToggle, true) runs all but CameraToggle. Each bit is
        /// tested alone and the routines always run in the same fixed order.
        /// </summary>
        public void EnableControls(Controls controls, bool exclusive)
        {
            if (exclusive) controls = ~controls;

            if ((controls & Controls.CameraXYZ) == Controls.CameraXYZ) CameraXYZ();
            if ((controls & Controls.CameraOrbit) == Controls.CameraOrbit) CameraOrbit();
            if ((controls & Controls.MousePanning) == Controls.MousePanning) MousePanning();
            if ((controls & Controls.CameraToggle) == Controls.CameraToggle) CameraToggle();
            if ((controls & Controls.MouseScroll) == Controls.MouseScroll) MouseScroll();
            if ((controls & Controls.ToolShortcuts) == Controls.ToolShortcuts) ToolShortcuts();
        }
        #endregion

        /// <summary>
        /// Handler signature and payload for a change in helper-grid visibility.
        /// </summary>
        public delegate void HelperGridVisibilityChangedHandler(object sender, HelperGridVisibilityChangedEventArgs e);
        public class HelperGridVisibilityChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Set only by the constructor, so the value is fixed once the args exist.
            /// </summary>
            private bool newValue = false;

            public bool NewValue
            {
                get
                {
                    return this.newValue;
                }
            }

            public HelperGridVisibilityChangedEventArgs(bool newValue)
            {
                this.newValue = newValue;
            }
        }
    }
}
