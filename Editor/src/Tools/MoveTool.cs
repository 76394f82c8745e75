/*
 * Lets the user drag the selected 3D nodes across a plane through the selection center that lies
 * along the working plane (XY, XZ or YZ), by projecting the mouse picking ray onto that plane.
 * HandleInput runs a two-state machine: a left press on the selection records base positions and
 * enters Moving, each later frame places every node at its base position plus the cursor's travel
 * since the saved hit (optionally locked to one axis and snapped to the cursor grids), and release
 * returns to Initial. A plane change during a drag rebases the saved positions and plane so
 * movement continues from where the nodes are. A helper grid follows the move plane, and plane or
 * grid changes raise events.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameEngine;
using GameEngine.Cameras;
using GameEngine.Helpers;
using GameEngine.ScreenSystem;
using GameEngine.Xml;

namespace Editor.Tools
{
    /// <summary>
    /// Carries the working plane before and after a SetWorkingPlane call; both values can be equal,
    /// because the event is raised even when the plane does not change.
    /// </summary>
    public class MoveToolWorkingPlaneChangedEventArgs : EventArgs
    {
        private readonly OrientationPlane oldPlane;
        private readonly OrientationPlane newPlane;

        public OrientationPlane OldPlane
        {
            get { return oldPlane; }
        }

        public OrientationPlane NewPlane
        {
            get { return newPlane; }
        }

        public MoveToolWorkingPlaneChangedEventArgs(OrientationPlane oldPlane, OrientationPlane newPlane)
        {
            this.oldPlane = oldPlane;
            this.newPlane = newPlane;
        }
    }

 	class MoveTool : Tool
    {
        private SpriteFont screenFont;

        /// <summary>
        /// Initial waits for a left press on the selection; Moving drags until the left button is
        /// released.
        /// </summary>
        private MoveToolState state;        

        /// <summary>
        /// World positions of the selected nodes at the moment the drag started, index-aligned with
        /// selection.
        /// </summary>
        private List<Vector3> initialPositions = new List<Vector3>();

        /// <summary>
        /// Base positions that each frame's delta is added to, index-aligned with selection; reset
        /// on press and again whenever the plane changes mid-drag.
        /// </summary>
        private List<Vector3> lastSavedPositions = new List<Vector3>();
        
        /// <summary>
        /// This frame's hit on movePlane; null when the picking ray does not meet the plane.
        /// </summary>
        private Vector3? newMousePosition;
        private Vector3 initialSelectionPosition;
        private Vector3 lastSavedSelectionPosition;
        /// <summary>
        /// Plane hit that the drag delta is measured from; it always has a value while in Moving,
        /// because a press only enters Moving after a hit was found.
        /// </summary>
        private Vector3? lastSavedMousePosition;

        private OrientationPlane workingPlane = OrientationPlane.XZ;

        public event MoveToolWorkingPlaneChangedHandler WorkingPlaneChanged;

        public OrientationPlane WorkingPlane 
        {
            get { return workingPlane; }
        }

        /// <summary>
        /// Rebuilt by UpdateMovePlane through the selection center whenever a drag starts, the
        /// plane changes mid-drag, or a drag ends.
        /// </summary>
        private Plane movePlane;
        /// <summary>
        /// Grid.Initialize needs the graphics device, which only reaches this tool through Draw, so
        /// setup waits for the first Draw.
        /// </summary>
        private bool gridInitialized = false;
        private Grid moveGrid;

        public bool HelperGridVisible
        {
            get { return moveGrid.Visible; }
        }

        public event HelperGridVisibilityChangedHandler HelperGridVisibilityChanged;

        private Effect primitivesEffect;

        /// <summary>
        /// Recomputed each frame from the Ctrl keys, so releasing Ctrl mid-drag frees the second
        /// axis again.
        /// </summary>
        private bool oneAxisMode;

        /// <summary>
        /// Snapshot of the 3D selection taken at press and used for the rest of the drag.
        /// </summary>
        private ObjectNode[] selection;

        public MoveTool(OrthoOrbitCamera camera, ToolHandler handler)
            : base(camera, handler)
        {
            Name = "MoveTool";
            // The helper grid starts hidden; Enter or SetHelperGridVisibility shows it.
            moveGrid = new Grid(16, 16, 10, Color.White);
            moveGrid.Visible = false;
        }

        public override void LoadContent(ContentManager content)
        {
            screenFont = content.Load<SpriteFont>(@"Fonts/Arial");
            primitivesEffect = content.Load<Effect>("primitives");
        }

        public override void HandleInput(GameTime gameTime)
        {
            // The rotation is refreshed along with the toggle, so a grid shown for the first time
            // lies in the current working plane.
            if (InputState.KeyReleased(Keys.Enter))
            {
                ToggleHelperGrid();
                UpdateMoveGridRotation();
            }

            if (InputState.IsKeyDown(Keys.LeftControl) || InputState.IsKeyDown(Keys.RightControl))
            {
                oneAxisMode = true;
            }
            else
            {
                oneAxisMode = false;
            }

            EnableControls(enabledControls);

            // With nothing selected, the plane keys still work and any left press is handed to the
            // selection tool.
            if (toolHandler.Selection.Count > 0)
            {                
                switch (state)
                {
                    case MoveToolState.Initial:
                        CheckPlaneChange();
                        if (InputState.MousePressed(MouseButton.Left))
                        {
                            // Only a press that hits the selection starts a drag; a press
                            // elsewhere passes control temporarily to selection.
                            if (toolHandler.Selection.Intersects(camera.GetPickingRay(Cursor.Position)))
                            {
                                selection = toolHandler.Selection.Get3DSelection();
                                // The plane must pass through the selection center before the hit
                                // is taken; if the ray misses that plane, the press is ignored and
                                // the state stays Initial.
                                UpdateMovePlane(toolHandler.Selection.SelectionCenter);
                                lastSavedMousePosition = GetMovePlaneIntersection();
                                if (lastSavedMousePosition != null)
                                {
                                    initialPositions.Clear();
                                    lastSavedPositions.Clear();                                    

                                    for (int i = 0; i < selection.Length; i++)
                                    {
                                        initialPositions.Add(selection[i].WorldPosition);
                                        lastSavedPositions.Add(selection[i].WorldPosition);
                                    }
                                    initialSelectionPosition = lastSavedSelectionPosition = toolHandler.Selection.SelectionCenter;

                                    state = MoveToolState.Moving;
                                }
                            }
                            else
                            {
                                toolHandler.SwitchTemporarilyToSelection(gameTime);
                            }                                                                             
                        }
                        break;

                    case MoveToolState.Moving:
                        newMousePosition = GetMovePlaneIntersection();
                        if (newMousePosition != null)
                        {
                            // The delta runs from the saved hit, not the previous frame's, and is
                            // added to the saved base positions, so each frame places nodes
                            // absolutely and snapping never accumulates. Example: saved hit
                            // (0,0,0), node base (2,0,3), current hit (1.4,0,0.2) gives
                            // (3.4,0,3.2) before snapping.
                            Vector3 delta = newMousePosition.Value - lastSavedMousePosition.Value;
                            // Only the larger of the two in-plane components survives; for XZ,
                            // delta (3,0,-1) becomes (3,0,0). On a tie the first axis is zeroed (X
                            // for XY and XZ, Y for YZ).
                            if (oneAxisMode)
                            {                                
                                switch(workingPlane)
                                {
                                    case OrientationPlane.XY:
                                        if (Math.Abs(delta.X) > Math.Abs(delta.Y))
                                        {
                                            delta.Y = 0;
                                        }
                                        else
                                        {
                                            delta.X = 0;
                                        }
                                        break;

                                    case OrientationPlane.XZ:
                                        if (Math.Abs(delta.X) > Math.Abs(delta.Z))
                                        {
                                            delta.Z = 0;
                                        }
                                        else
                                        {
                                            delta.X = 0;
                                        }
                                        break;

                                    case OrientationPlane.YZ:
                                        if (Math.Abs(delta.Y) > Math.Abs(delta.Z))
                                        {
                                            delta.Z = 0;
                                        }
                                        else
                                        {
                                            delta.Y = 0;
                                        }
                                        break;
                                }
                            }
                            for (int i = 0; i < selection.Length; i++)
                            {
                                Vector3 newPos = lastSavedPositions[i] + delta;
                                // Holding Shift skips snapping so nodes follow the cursor freely.
                                if (!InputState.IsKeyDown(Keys.LeftShift) && !InputState.IsKeyDown(Keys.RightShift))
                                {
                                    newPos = SnapPosition(newPos);
                                }
                                selection[i].WorldPosition = newPos;
                            }
                            // The center shifts by the first node's actual, snapped movement,
                            // keeping it in step with the nodes. Example: center base (5,0,5),
                            // node 0 base (2,0,3) now at (4,0,3) gives center (7,0,5).
                            toolHandler.Selection.SelectionCenter = lastSavedSelectionPosition + selection[0].WorldPosition - lastSavedPositions[0];
                        }

                        // On a plane change mid-drag, current positions and center become the new
                        // base and the plane is rebuilt through that center, so the next delta
                        // starts from where the nodes are now; the saved hit takes this frame's
                        // hit when there was one.
                        if (CheckPlaneChange())
                        {
                            if (toolHandler.Selection.Count > 0)
                            {
                                for (int i = 0; i < selection.Length; i++)                                
                                {
                                    lastSavedPositions[i] = selection[i].WorldPosition;                                    
                                }
                                lastSavedSelectionPosition = toolHandler.Selection.SelectionCenter;

                                UpdateMovePlane(toolHandler.Selection.SelectionCenter);
                            }
                            if(newMousePosition != null)
                            {
                                lastSavedMousePosition = newMousePosition;
                            }
                        }

                        // Releasing ends the drag and re-centers the plane and grid on the final
                        // selection center.
                        if (InputState.MouseReleased(MouseButton.Left))
                        {
                            state = MoveToolState.Initial;

                            UpdateMovePlane(toolHandler.Selection.SelectionCenter);
                        }

                        break;
                }
            }
            else
            {
                CheckPlaneChange();
                if (InputState.MousePressed(MouseButton.Left))
                {
                    toolHandler.SwitchTemporarilyToSelection(gameTime);
                }
            }
       }

        public override void Update(GameTime gameTime)
        {
            moveGrid.Update();
        }

        public override void Draw(DrawInfo drawInfo)
        {
            if (!gridInitialized)
            {
                moveGrid.Initialize(drawInfo.GraphicsDevice, primitivesEffect);
                gridInitialized = true;
            }
            moveGrid.Draw(drawInfo);
        }

        public override void Draw2D(SpriteBatch spriteBatch, DrawInfo drawInfo)
        {
            // Shows the working plane and whether Ctrl's one-axis lock is active.
            string oneMode = oneAxisMode ? " (One-axis mode)" : "";
            spriteBatch.DrawString(screenFont,
                "Moving in plane: " + workingPlane + oneMode, new Vector2(30, 30), Color.White);

            string grid = moveGrid.Visible ? "on" : "off";
            spriteBatch.DrawString(screenFont,
                "Helping grid: " + grid + ", press enter to toggle", new Vector2(30, 50), Color.White);
        }

        public override void ToolStart()
        {
        }

        public override void ToolEnd()
        {
        }

        /// <summary>
        /// Casts the picking ray through the cursor; Ray.Intersects gives the distance along the
        /// ray or null when the ray does not reach the plane, and the hit point is origin plus
        /// direction times that distance.
        /// </summary>
        private Vector3? GetMovePlaneIntersection()
        {
            Ray ray = camera.GetPickingRay(Cursor.Position);
            float? d = ray.Intersects(movePlane);
            Vector3? mousePosition = null;
            if (d != null)
            {
                mousePosition = ray.Position + (ray.Direction * d.Value);
            }
            return mousePosition;
        }

        /// <summary>
        /// Raised on every SetWorkingPlane call, whether or not the plane changed.
        /// </summary>
        public virtual void OnWorkingPlaneChanged(MoveToolWorkingPlaneChangedEventArgs e)
        {
            if (WorkingPlaneChanged != null)
                WorkingPlaneChanged(this, e);
        }

        /// <summary>
        /// Listeners are notified even when the plane stays the same, but the grid is re-rotated
        /// and true returned only on a real change; HandleInput uses that result to decide whether
        /// to rebase a drag.
        /// </summary>
        public bool SetWorkingPlane(OrientationPlane thePlane)
        {
            OrientationPlane oldPlane = workingPlane;
            workingPlane = thePlane;
            OnWorkingPlaneChanged(new MoveToolWorkingPlaneChangedEventArgs(oldPlane, thePlane));
            if (oldPlane != workingPlane)
            {
                UpdateMoveGridRotation();
                return true;
            }
            return false;
        }

        public virtual void OnHelperGridVisibilityChanged(HelperGridVisibilityChangedEventArgs e)
        {
            if (HelperGridVisibilityChanged != null)
                HelperGridVisibilityChanged(this, e);
        }

        /// <summary>
        /// Raises the visibility event with the new state after flipping it.
        /// </summary>
        public void ToggleHelperGrid()
        {
            moveGrid.Visible = !moveGrid.Visible;
            OnHelperGridVisibilityChanged(new HelperGridVisibilityChangedEventArgs(moveGrid.Visible));
        }

        public void SetHelperGridVisibility(bool newValue)
        {
            moveGrid.Visible = newValue;
            OnHelperGridVisibilityChanged(new HelperGridVisibilityChangedEventArgs(newValue));
        }

        /// <summary>
        /// Z selects XY, X selects YZ, and C or Y selects XZ; the first key found pressed wins, and
        /// the result is true only if the plane actually changed.
        /// </summary>
        private bool CheckPlaneChange()
        {
            if (InputState.KeyPressed(Keys.Z))
            {
                return SetWorkingPlane(OrientationPlane.XY);
            }
            else if (InputState.KeyPressed(Keys.X))
            {
                return SetWorkingPlane(OrientationPlane.YZ);
            }
            else if (InputState.KeyPressed(Keys.C) || InputState.KeyPressed(Keys.Y))
            {
                return SetWorkingPlane(OrientationPlane.XZ);
            }
            return false;
        }

        /// <summary>
        /// Each plane is built from the position and that position moved one unit along each of the
        /// working plane's two axes, giving a plane through the position that contains both axes.
        /// </summary>
        private void UpdateMovePlane(Vector3 position)
        {
            switch (workingPlane)
            {
                case OrientationPlane.XY:
                    movePlane = new Plane(position, position + Vector3.UnitX,
                        position + Vector3.UnitY);
                    break;
                case OrientationPlane.XZ:
                    movePlane = new Plane(position, position + Vector3.UnitX,
                        position + Vector3.UnitZ);
                    break;
                case OrientationPlane.YZ:
                    movePlane = new Plane(position, position + Vector3.UnitY,
                        position + Vector3.UnitZ);
                    break;
            }

            // The grid is centered on the position snapped per axis (X and Y with the XY cursor
            // grid, Z with the XZ one), so its lines fall on cursor grid points.
            moveGrid.Position = position;
            moveGrid.Position.X = Cursor.XyGrid.Snap(moveGrid.Position.X);
            moveGrid.Position.Y = Cursor.XyGrid.Snap(moveGrid.Position.Y);
            moveGrid.Position.Z = Cursor.XzGrid.Snap(moveGrid.Position.Z);
        }

        /// <summary>
        /// XZ uses the identity rotation, so the grid's own layout is XZ; a quarter turn about X
        /// stands it up in XY and a quarter turn about Z in YZ.
        /// </summary>
        private void UpdateMoveGridRotation()
        {
            switch (workingPlane)
            {
                case OrientationPlane.XY:
                    moveGrid.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitX, MathHelper.PiOver2);
                    break;
                case OrientationPlane.XZ:
                    moveGrid.Rotation = Quaternion.Identity;
                    break;
                case OrientationPlane.YZ:
                    moveGrid.Rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitZ, MathHelper.PiOver2);
                    break;
            }
        }

        /// <summary>
        /// Snaps only the two components inside the working plane and leaves the third axis as it
        /// is; Y always uses the XY cursor grid, Z the XZ grid, and X the grid of the current
        /// plane.
        /// </summary>
        private Vector3 SnapPosition(Vector3 input)
        {
            Vector3 output = input;
            switch (workingPlane)
            {
                case OrientationPlane.XY:
                    output.X = Cursor.XyGrid.Snap(output.X);
                    output.Y = Cursor.XyGrid.Snap(output.Y);
                    break;
                case OrientationPlane.XZ:
                    output.X = Cursor.XzGrid.Snap(output.X);
                    output.Z = Cursor.XzGrid.Snap(output.Z);
                    break;
                case OrientationPlane.YZ:
                    output.Y = Cursor.XyGrid.Snap(output.Y);
                    output.Z = Cursor.XzGrid.Snap(output.Z);
                    break;
            }
            return output;
        }
    }
}
