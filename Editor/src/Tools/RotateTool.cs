/*
 * Rotates the selected scene objects while the left mouse button is dragged across them, around
 * the X, Y or Z axis chosen with the keyboard. HandleInput runs the interaction: a press on the
 * selection saves each object's rotation and world position, the cursor point and the selection
 * rotation. Every later frame it turns the horizontal cursor offset into an angle and calls
 * RotateSelection, which always starts again from those saved values. A helper grid follows the
 * current axis and the selection center through ChangeGrid, and Draw and Draw2D render the grid
 * and the HUD text.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameEngine;
using GameEngine.Cameras;
using GameEngine.ScreenSystem;
using GameEngine.Xml;
using GameEngine.Helpers;

namespace Editor.Tools
{
    /// <summary>
    /// Tool that provides rotation functionality.
    /// </summary>
    public class RotateTool : Tool
    {
        #region Private properties

        /// <summary>
        /// Field that indicates if objects are currently rotated
        /// </summary>
        private bool working = false;

        /// <summary>
        /// Coordinates of the point the mouse was clicked to start rotating.
        /// </summary>
        private Vector2 startingPoint;

        /// <summary>
        /// List of all the starting rotations of all the selected objects.
        /// </summary>
        private List<Quaternion> startingRotations = new List<Quaternion>();

        /// <summary>
        /// List of all the starting positions of all the selected objects.
        /// </summary>
        private List<Vector3> startingPositions = new List<Vector3>();

        /// <summary>
        /// Starting rotation of the selection
        /// </summary>
        private Quaternion selectionRotation;

        /// <summary>
        /// Current axis for the rotation.
        /// </summary>
        private Axis rotationAxis = Axis.Y;

        /// <summary>
        /// Value which the angle should snap
        /// </summary>
        private float snapDistance = MathHelper.PiOver4 / 2; // 45/2 degrees

        /// <summary>
        /// Half of the snap value
        /// </summary>
        private float halfSnapDistance = MathHelper.PiOver4 / 4; // 45/4 degrees

        /// <summary>
        /// Event that is raised when the axis around which is rotated has been changed.
        /// </summary>
        private RotateToolRotationAxisChangedHandler rotationAxisChanged;

        /// <summary>
        /// Grid used for helping the user with precision.
        /// </summary>
        private Grid rotationGrid;

        /// <summary>
        /// Event that is raised when the helper grid has been toggled.
        /// </summary>
        private HelperGridVisibilityChangedHandler helperGridVisibilityChanged;

        /// <summary>
        /// Effect used for drawing gridlines
        /// </summary>
        private Effect primitivesEffect;

        /// <summary>
        /// Indicates if the helper grid has been initialized.
        /// </summary>
        private bool gridInitialized = false;

        /// <summary>
        /// Font used for rendering to the screen
        /// </summary>
        private SpriteFont screenFont;

        /// <summary>
        /// List of all the currently selected objects
        /// </summary>
        private ObjectNode[] selection;
        #endregion

        #region Public properties

        /// <summary>
        /// Speed of the rotation.
        /// </summary>
        public float RotateSpeed = .005f;

        /// <summary>
        /// Get the current rotation axis (X, Y, or Z).
        /// </summary>
        public Axis RotationAxis
        {
            get { return rotationAxis; }
        }

        /// <summary>
        /// Event that is raised when the axis around which is rotated has been changed.
        /// </summary>
        public event RotateToolRotationAxisChangedHandler RotationAxisChanged
        {
            add { rotationAxisChanged += value; }
            remove { rotationAxisChanged -= value; }
        }

        /// <summary>
        /// Indicates if the helper grid is currently visible.
        /// </summary>
        public bool HelperGridVisible
        {
            // Reads the grid's own flag, so it always matches the last ToggleHelperGrid or
            // SetHelperGridVisibility call.
            get { return rotationGrid.Visible; }
        }

        /// <summary>
        /// Event that is raised when the helper grid has been toggled.
        /// </summary>
        public event HelperGridVisibilityChangedHandler HelperGridVisibilityChanged
        {
            add { helperGridVisibilityChanged += value; }
            remove { helperGridVisibilityChanged -= value; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructs a new rotation tool.
        /// </summary>
        /// <param name="camera">Camera to use as a view on the 3D world.</param>
        /// <param name="handler">Handler the tool uses.</param>
        public RotateTool(OrthoOrbitCamera camera, ToolHandler handler)
            : base(camera, handler)
        {
            this.Name = "RotateTool";
            working = false;

            // The grid starts hidden, and the Enter key or SetHelperGridVisibility shows it.
            rotationGrid = new Grid(16, 16, 10.0f, Color.White);
            rotationGrid.Visible = false;
        }
        #endregion

        #region Content loading and game logic

        /// <summary>
        /// Loads the font used for the on-screen information.
        /// </summary>
        /// <param name="content">Current content manager.</param>
        public override void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            screenFont = content.Load<SpriteFont>("Fonts/Arial");
            // The grid has no effect of its own and receives this one on the first Draw, so
            // LoadContent must run before Draw.
            primitivesEffect = content.Load<Effect>("primitives");
        }

        /// <summary>
        /// Updates the tool with game logic.
        /// </summary>
        /// <param name="gameTime">Timing of the game.</param>
        public override void Update(GameTime gameTime)
        {
            // Update the helper grid.
            rotationGrid.Update();
        }

        /// <summary>
        /// Renders the helper grid to the 3D scene.
        /// </summary>
        /// <param name="drawInfo">Information needed for drawing the scene.</param>
        public override void Draw(DrawInfo drawInfo)
        {
            // Create the grid geometry if it hasn't already been created.
            if (!gridInitialized)
            {
                // The graphics device only arrives through drawInfo, so the grid geometry is built
                // on the first Draw, and the flag keeps that to one time.
                rotationGrid.Initialize(drawInfo.GraphicsDevice, primitivesEffect);
                gridInitialized = true;
            }

            // Called every frame whatever the Visible flag is; hiding the grid is left to
            // Grid.Draw.
            rotationGrid.Draw(drawInfo);
        }

        /// <summary>
        /// Draws all information that should be rendered to the screen (i.e. HUD) for this tool.
        /// </summary>
        public override void Draw2D(SpriteBatch spriteBatch, DrawInfo drawInfo)
        {
            // The two HUD lines are placed 20 pixels apart at the top left.
            spriteBatch.DrawString(screenFont, "Rotating around: " + rotationAxis.ToString(), new Vector2(30.0f, 30.0f), Color.White);
            string gridVisible = rotationGrid.Visible ? "on" : "off";
            spriteBatch.DrawString(screenFont, "Helping grid: " + gridVisible + ", press enter to toggle", new Vector2(30.0f, 50.0f), Color.White);
        }
        #endregion

        #region Events

        /// <summary>
        /// Call this method to raise the RotateToolRotationAxisChanged event.
        /// </summary>
        /// <param name="e">Arguments to pass with the event.</param>
        public virtual void OnRotationAxisChanged(RotateToolRotationAxisChangedEventArgs e)
        {
            // The null check skips raising the event when no handler is attached.
            if (rotationAxisChanged != null)
            {
                rotationAxisChanged(this, e);
            }
        }

        /// <summary>
        /// Call this method to raise the HelperGridVisibilityChanged event.
        /// </summary>
        /// <param name="e">Arguments to pass with the event.</param>
        public virtual void OnHelperGridVisibilityChanged(HelperGridVisibilityChangedEventArgs e)
        {
            if (helperGridVisibilityChanged != null)
            {
                helperGridVisibilityChanged(this, e);
            }
        }
        #endregion

        #region Tool implementation

        /// <summary>
        /// Called when the tool is started.
        /// </summary>
        public override void ToolStart()
        {
        }

        /// <summary>
        /// Called when the tool is ended.
        /// </summary>
        public override void ToolEnd()
        {
        }

        /// <summary>
        /// Toggle the helping grid.
        /// </summary>
        public void ToggleHelperGrid()
        {
            // ChangeGrid runs before the event, so handlers see the grid already turned and placed
            // for the current axis.
            rotationGrid.Visible = !rotationGrid.Visible;
            ChangeGrid();

            OnHelperGridVisibilityChanged(new HelperGridVisibilityChangedEventArgs(rotationGrid.Visible));
        }

        /// <summary>
        /// Set the visibility of the helper grid.
        /// </summary>
        /// <param name="newValue">Indicates if the helper grid should be visible.</param>
        public void SetHelperGridVisibility(bool newValue)
        {
            rotationGrid.Visible = newValue;
            ChangeGrid();

            // The event is raised even when newValue matches the current visibility.
            OnHelperGridVisibilityChanged(new HelperGridVisibilityChangedEventArgs(newValue));
        }

        /// <summary>
        /// Override HandleInput so we can send the correct input parameters to the object.
        /// </summary>
        /// <param name="gameTime">Timing of the game.</param>
        public override void HandleInput(GameTime gameTime)
        {
            // Enable basic tool controls.
            EnableControls(this.enabledControls);

            // Swapping the rotation axis.
            if (InputState.KeyPressed(Keys.X))
            {
                SetRotationAxis(Axis.X);
            }

            // Both Y and C choose the Y axis.
            if (InputState.KeyPressed(Keys.Y) || InputState.KeyPressed(Keys.C))
            {
                SetRotationAxis(Axis.Y);
            }

            if (InputState.KeyPressed(Keys.Z))
            {
                SetRotationAxis(Axis.Z);
            }

            // Toggle the helper grid.
            if (InputState.KeyReleased(Keys.Enter))
            {
                // Uses key release rather than key down, so a held Enter toggles once and not on
                // every frame.
                ToggleHelperGrid();
            }

            // Only rotate if there is something selected.
            if (toolHandler.Selection.Count > 0)
            {
                // Check if rotation started.
                if (!working)
                {
                    if (InputState.MousePressed(MouseButton.LeftButton))
                    {
                        // A press must hit the selection through the cursor's picking ray to start
                        // a drag; a press that misses it hands control to the selection tool
                        // instead.
                        if (toolHandler.Selection.Intersects(camera.GetPickingRay(Cursor.Position)))
                        {
                            working = true;

                            // Takes a snapshot of the selection for the whole drag;
                            // RotateSelection relies on this array and on the two lists below
                            // having the same indices.
                            selection = toolHandler.Selection.Get3DSelection();
                            // Clearing stops rotations and positions from an earlier drag from
                            // shifting the indices.
                            startingRotations.Clear();
                            startingPositions.Clear();

                            for (int i = 0; i < selection.Length; i++)
                            {
                                startingRotations.Add(selection[i].Rotation);
                                startingPositions.Add(selection[i].WorldPosition);
                            }

                            startingPoint = Cursor.Position;
                            // Every frame combines the selection's rotation from here with the new
                            // drag rotation, so the drag never builds on its own earlier frames.
                            selectionRotation = toolHandler.Selection.SelectionRotation;

                            // Set the grid position.
                            ChangeGrid();
                        }
                        else
                        {
                            // The same hand-off as a press with nothing selected: a click off the
                            // selection goes to selection.
                            toolHandler.SwitchTemporarilyToSelection(gameTime);
                        }
                    }
                }
                else
                {
                    // Stop working if the mouse is released.
                    if (InputState.MouseReleased(MouseButton.LeftButton))
                    {
                        // The rotation code below still runs on the release frame, so the final
                        // cursor position is applied before the drag ends.
                        working = false;
                        ChangeGrid();
                    }

                    // Only horizontal movement counts, measured from the press point; for example,
                    // moving the cursor 100 pixels to the left gives (100) × 0.005 = 0.5 rad, and
                    // moving it right gives a negative angle.
                    float angle = (startingPoint.X - Cursor.Position.X) * RotateSpeed;

                    // Rotate the object with snapping if shift isn't pressed.
                    if (!InputState.IsKeyDown(Keys.LeftShift) && !InputState.IsKeyDown(Keys.RightShift))
                    {
                        // Holding either Shift key skips this, so the angle follows the mouse
                        // freely.
                        angle = SnapAngle(angle);
                    }

                    switch (rotationAxis)
                    {
                        case Axis.X:
                            // The angle is negated before the quaternion is built, so a drag to
                            // the left turns the selection by a negative angle about the axis.
                            RotateSelection(Quaternion.CreateFromAxisAngle(Vector3.UnitX, -angle));
                            break;

                        case Axis.Y:
                            RotateSelection(Quaternion.CreateFromAxisAngle(Vector3.UnitY, -angle));
                            break;

                        case Axis.Z:
                            RotateSelection(Quaternion.CreateFromAxisAngle(Vector3.UnitZ, -angle));
                            break;
                    }
                }
            }
            else
            {
                // With nothing selected, a left click goes straight to the selection tool.
                if (InputState.MousePressed(MouseButton.LeftButton)) 
                {
                    toolHandler.SwitchTemporarilyToSelection(gameTime);
                }
            }
        }

        /// <summary>
        /// Switches the rotation axis, turns the grid to match and raises RotationAxisChanged with
        /// the old and the new axis. A change during a drag takes effect on the next frame, from
        /// the same saved starting state.
        /// </summary>
        public void SetRotationAxis(Axis newAxis)
        {
            Axis oldAxis = rotationAxis;

            rotationAxis = newAxis;

            ChangeGrid();

            OnRotationAxisChanged(new RotateToolRotationAxisChangedEventArgs(oldAxis, newAxis));
        }

        /// <summary>
        /// Rotates the selection to a certain rotation.
        /// </summary>
        /// <param name="rotation">Quaternion rotation.</param>
        public void RotateSelection(Quaternion rotation)
        {
            // An empty snapshot leaves everything as it is.
            if (selection.Length == 0)
            {
                return;
            }

            // A single object turns in place: its position and the selection rotation are not
            // changed.
            if (selection.Length == 1)
            {
                // Set the object's rotation.
                selection[0].Rotation = Quaternion.Concatenate(startingRotations[0], rotation);
            }
            else
            {
                // Each object's offset from the selection center is rotated, so its new position
                // is center plus the rotated offset. For example, with the center at the origin,
                // an object at (1,0,0) and a 90° turn about Y, the offset turns to (0,0,-1), so
                // the position becomes (1,0,0) + (0,0,-1) - (1,0,0) = (0,0,-1).
                // Quaternion.Concatenate applies the starting rotation first and then the drag
                // rotation.
                for (int i = 0; i < selection.Length; i++)
                {
                    // Update the object's rotation.
                    selection[i].Rotation = Quaternion.Concatenate(startingRotations[i], rotation);

                    // The local position of the object relative to the center of the selection.
                    Vector3 localPosition = startingPositions[i] - toolHandler.Selection.SelectionCenter;

                    // Apply the rotation on the vector.
                    selection[i].WorldPosition = startingPositions[i] + Vector3.Transform(localPosition, rotation) - localPosition;
                }

                // Update the rotation of the selection.
                toolHandler.Selection.SelectionRotation = Quaternion.Concatenate(selectionRotation, rotation);
            }
        }

        /// <summary>
        /// Snap the angle.
        /// </summary>
        /// <param name="input">Angle to snap.</param>
        /// <returns>Snapped angle.</returns>
        public float SnapAngle(float input)
        {
            // The C# % operator keeps the sign of the dividend, so negative angles round toward
            // zero the same way positive ones do.
            float remainder = input % snapDistance;
            float output = input - remainder;

            // Rounds to the nearest multiple of snapDistance (π/8). For example, 0.5 rad leaves
            // 0.107, which is below π/16 ≈ 0.196, so the result is 0.393; 0.6 rad leaves 0.207, so
            // the result is 0.785. This rounding only works while halfSnapDistance stays half of
            // snapDistance.
            if (Math.Abs(remainder) > halfSnapDistance)
                output += Math.Sign(remainder) * snapDistance;

            return output;
        }

        /// <summary>
        /// Changes the grid.
        /// </summary>
        public void ChangeGrid()
        {
            // The Y axis uses the grid's own orientation, X turns the grid 90° about Z, and Z
            // turns it 90° about X, so the grid's orientation follows the chosen axis.
            switch (rotationAxis)
            {
                case Axis.X:
                    this.rotationGrid.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, MathHelper.PiOver2);
                    break;

                case Axis.Y:
                    this.rotationGrid.Rotation = Quaternion.Identity;
                    break;

                case Axis.Z:
                    this.rotationGrid.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitX, MathHelper.PiOver2);
                    break;
            }

            // With nothing selected, the grid keeps its last position.
            if (toolHandler.Selection.Count > 0)
            {
                this.rotationGrid.Position = toolHandler.Selection.SelectionCenter;
            }
        }
        #endregion
    }
}
