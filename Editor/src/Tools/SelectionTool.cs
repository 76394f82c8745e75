/*
 * Drives box and click selection in the editor view. It uses a two-state machine: a left press
 * records the start corner and Ctrl state, each Update during the drag rebuilds the
 * SelectionHandler's contents from scratch, and the release commits them with
 * SelectionHandler.EndSelection. A drag wider and taller than one pixel selects everything inside
 * a frustum cast through the screen rectangle. A smaller drag picks the object hit by a ray, or
 * the polygon vertices near the cursor on the XZ plane. With Ctrl held, the selection from before
 * the drag is restored each frame and items under the box or click are toggled against it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameEngine.Cameras;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using GameEngine;
using Microsoft.Xna.Framework;
using GameEngine.ScreenSystem;
using Microsoft.Xna.Framework.Input;
using GameEngine.Xml;
using GameEngine.Helpers;
using Editor.Data;

namespace Editor.Tools
{
    class SelectionTool : Tool
    {
        public enum SelectionToolState
        {
            Initial,
            DraggingBox,
        }
        
        /// <summary>
        /// The screen point where the drag started; the opposite corner follows the cursor.
        /// </summary>
        Vector2 initialScreenPosition;

        Ray topLeftRay;
        Ray topRightRay;
        Ray bottomLeftRay;
        Ray bottomRightRay;

        Vector2 currentScreenPosition;
                
        SelectionToolState state;

        SelectionHandler selection;

        Effect primitivesEffect;
        Texture2D dotTexture;

        Vector2 topLeft;
        Vector2 bottomRight;

        SelectionFrustum selectionFrustum;

        SpriteFont screenFont;

        int width;
        int height;
        /// <summary>
        /// Captured from Ctrl when the press starts. It is cleared during the drag as soon as both
        /// Ctrl keys are up, but never set again before the next press.
        /// </summary>
        bool append;

        /// <summary>
        /// Candidate lists supplied by SetObjectCollections. They must be set before a drag in
        /// object or point mode, because Update reads them on every frame of the drag.
        /// </summary>
        List<ObjectNode> selectableObjects3D;
        List<PolygonNode> selectableObjects2D;

        Ray selectionRay;

        public SelectionToolState State
        {
            get { return state; }
        }

        /// <summary>
        /// Name of a tool to switch to after the next committed selection. An empty string means
        /// stay on this tool.
        /// </summary>
        string returnTool = "";
        public string ReturnTool
        {
            get { return returnTool; }
            set { returnTool = value; }
        }

        public SelectionTool(OrthoOrbitCamera camera, ToolHandler handler):
            base(camera, handler)
        {
            Name = "SelectionTool";
            this.selection = handler.Selection;
        }

        public void SetObjectCollections(List<ObjectNode> sel3DCollection, List<PolygonNode> sel2DCollection)
        {
            selectableObjects3D = sel3DCollection;
            selectableObjects2D = sel2DCollection;
        }

        /// <summary>
        /// Distance along each corner ray used for the far corners of the selection frustum.
        /// </summary>
        float frustumDepth = 10000;
        public override void LoadContent(ContentManager content)
        {
            dotTexture  = content.Load<Texture2D>("Bitmaps/dot");
            primitivesEffect = content.Load<Effect>("primitives");
            screenFont = content.Load<SpriteFont>(@"Fonts/Arial");
        }

        public override void HandleInput(GameTime gameTime)
        {
            EnableControls(enabledControls);

            switch (State)
            {
                case SelectionToolState.Initial:
                    if (InputState.MousePressed(MouseButton.Left))
                    {
                        StartSelection();
                    }
                    break;
                case SelectionToolState.DraggingBox:
                    // On release the selection is committed. The Ctrl check below still runs in
                    // that same call.
                    if (InputState.MouseReleased(MouseButton.Left))
                    {
                        EndSelection();
                    }
                    if (append)
                    {
                        if (!InputState.IsKeyDown(Keys.LeftControl)
                            && !InputState.IsKeyDown(Keys.RightControl))
                            append = false;
                    }
                    break;
                default:
                    break;
            }
        }

        public override void Update(GameTime gameTime)
        {
            switch (State)
            {
                case SelectionToolState.Initial:
                    break;
                case SelectionToolState.DraggingBox:
                    {
                        // The whole selection is rebuilt on every frame of the drag, so what is
                        // shown always matches the current rectangle.
                        currentScreenPosition = Cursor.Position;
                        selectionRay = camera.GetPickingRay(currentScreenPosition);

                        // The corners are normalized so the drag can go in any direction. Example:
                        // from (100,50) to (40,80) gives topLeft (40,50), bottomRight (100,80),
                        // width 60 and height 30.
                        topLeft = new Vector2(Math.Min(initialScreenPosition.X, currentScreenPosition.X),
                                                    Math.Min(initialScreenPosition.Y, currentScreenPosition.Y));
                        bottomRight = new Vector2(Math.Max(initialScreenPosition.X, currentScreenPosition.X),
                                                    Math.Max(initialScreenPosition.Y, currentScreenPosition.Y));
                        width = (int)(bottomRight.X - topLeft.X);
                        height = (int)(bottomRight.Y - topLeft.Y);

                        selection.BeginSelection();
                        switch (selection.SelectionMode)
                        {
                            case SelectionMode.Select2D:
                                break;
                            case SelectionMode.Select3D:
                                Handle3DSelection();
                                break;
                            case SelectionMode.SelectPoints:
                                HandlePointSelection();
                                break;
                            default:
                                break;
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        private void Handle3DSelection()
        {
            // OldSelectedNodes holds the selection from before this drag, because it only changes
            // in EndSelection. Re-adding it each frame lets the toggles below work against a
            // stable base.
            if (append)
            {
                for (int i = 0; i < selection.OldSelectedNodes.Count; i++)
                {
                    ObjectNode obj = selection.OldSelectedNodes[i] as ObjectNode;

                    if (obj != null)
                        selection.AddToSelection(obj);
                }
            }
                

            // A rectangle at least one pixel in each direction counts as a box selection; anything
            // smaller is treated as a click.
            if (width >= 1 && height >= 1)
            {
                UpdateSelectionFrustum();

                for (int i = 0; i < selectableObjects3D.Count; i++)
                {
                    if (selectionFrustum.Intersects(selectableObjects3D[i].OrientedBoundingBox))
                    {
                        if (append)
                        {
                            // With Ctrl, an object in the box that was already selected is
                            // removed, and any other object is added.
                            if (selection.OldSelectedNodes.Contains(selectableObjects3D[i]))
                                selection.RemoveFromSelection(selectableObjects3D[i]);
                            else
                                selection.AddToSelection(selectableObjects3D[i]);
                        }
                        else
                            selection.AddToSelection(selectableObjects3D[i]);
                    }
                }
            }
            else
            {
                ObjectNode selectedObject = null;
                // With exactly one object already selected and hit by the ray, picking starts
                // beyond that object's exitDistance. Repeated clicks on the same spot can
                // therefore reach objects behind it.
                if (selection.OldSelectedNodes.Count == 1)
                {
                    ObjectNode obj = selection.OldSelectedNodes[0] as ObjectNode;
                    float exitDistance;
                    float entryDistance;
                    if (obj != null && obj.OrientedBoundingBox.Intersects(selectionRay, out exitDistance, out entryDistance))
                    {
                        selectedObject = GetModelByRay(selectionRay, exitDistance);
                    }
                }
                if (selectedObject == null)
                {
                    // float.MinValue lets any hit count, so the object with the smallest
                    // exitDistance wins.
                    selectedObject = GetModelByRay(selectionRay, float.MinValue);
                }
                if (selectedObject != null)
                {
                    if (append)
                    {
                        if (selection.OldSelectedNodes.Contains(selectedObject))
                            selection.RemoveFromSelection(selectedObject);
                        else
                            selection.AddToSelection(selectedObject);
                    }
                    else
                    {
                        selection.AddToSelection(selectedObject);
                    }
                }
            }
        }

        private void HandlePointSelection()
        {
            if (append)
            {
                for (int i = 0; i < selection.OldSelectedPoints.Count; i++)
                {
                    SelectionPoint point = selection.OldSelectedPoints[i];
                    selection.AddToSelection(point.Container, point.Index);
                }
            }

            // Box mode tests each vertex's world position, found as in
            // SelectionPoint.WorldPosition, against the frustum.
            if (width > 0 && height > 0)
            {
                UpdateSelectionFrustum();

                for (int i = 0; i < selectableObjects2D.Count; i++)
                {
                    for (int j = 0; j < selectableObjects2D[i].Points.Count; j++)
                    {
                        if (selectionFrustum.Contains(new Vector3(selectableObjects2D[i].Points[j].X, 0.0f, selectableObjects2D[i].Points[j].Y)
                            + selectableObjects2D[i].WorldPosition))
                        {
                            if (append)
                            {
                                SelectionPoint point = new SelectionPoint(selectableObjects2D[i], j);
                                if (selection.OldSelectedPoints.Exists(p => point.Equals(p)))
                                    selection.RemoveFromSelection(point.Container, point.Index);
                                else
                                    selection.AddToSelection(point.Container, point.Index);
                            }
                            else
                                selection.AddToSelection(selectableObjects2D[i], j);
                            
                        }
                    }
                }
            }
            else
            {
                // Click mode selects every vertex within 5 units of the cursor's XZ position on
                // both axes, a square tolerance, so several close vertices can be picked at once.
                Vector2? position = Cursor.GetXZPlanePosition();
                if (position != null)
                {
                    for (int i = 0; i < selectableObjects2D.Count; i++)
                    {
                        PolygonNode polygon = selectableObjects2D[i];
                        for (int j = 0; j < polygon.Points.Count; j++)
                        {
                            Vector2 worldPointPosition = new Vector2(polygon.WorldPosition.X + polygon.Points[j].X,
                                                                      polygon.WorldPosition.Z + polygon.Points[j].Y);

                            if (Math.Abs(position.Value.X - worldPointPosition.X) <= 5.0f
                                && Math.Abs(position.Value.Y - worldPointPosition.Y) <= 5.0f)
                            {
                                if (append)
                                {
                                    SelectionPoint point = new SelectionPoint(polygon, j);
                                    if (selection.OldSelectedPoints.Exists(p => point.Equals(p)))
                                        selection.RemoveFromSelection(point.Container, point.Index);
                                    else
                                        selection.AddToSelection(point.Container, point.Index);
                                }
                                else
                                    selection.AddToSelection(polygon, j);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Casts picking rays through the four corners of the screen rectangle. The near corners
        /// are the ray origins, and the far corners lie frustumDepth along the rays.
        /// SelectionFrustum is built from three near corners (top-right, top-left, bottom-right)
        /// and three far corners (bottom-left, bottom-right, top-left).
        /// </summary>
        public void UpdateSelectionFrustum()
        {
            topLeftRay = camera.GetPickingRay(topLeft);
            topRightRay = camera.GetPickingRay(topLeft + new Vector2(width, 0));
            bottomLeftRay = camera.GetPickingRay(topLeft + new Vector2(0, height));
            bottomRightRay = camera.GetPickingRay(bottomRight);

            Vector3 farTopLeft = topLeftRay.Position + frustumDepth * topLeftRay.Direction;
            Vector3 farBottomLeft = bottomLeftRay.Position + frustumDepth * bottomLeftRay.Direction;
            Vector3 farBottomRight = bottomRightRay.Position + frustumDepth * bottomRightRay.Direction;

            selectionFrustum = new SelectionFrustum(topRightRay.Position, topLeftRay.Position, bottomRightRay.Position, farBottomLeft, farBottomRight, farTopLeft);
        }

        /// <summary>
        /// Returns the candidate whose box gives the smallest exitDistance that is still greater
        /// than minDistance. It returns null when no box is hit past that distance.
        /// </summary>
        private ObjectNode GetModelByRay(Ray ray, float minDistance)
        {
            float exitDistance;
            float entryDistance;
            ObjectNode selectedObject = null;
            float minimum = float.MaxValue;
            for (int i = 0; i < selectableObjects3D.Count; i++)
            {
                if (selectableObjects3D[i].OrientedBoundingBox.Intersects(ray, out exitDistance, out entryDistance) && exitDistance < minimum && exitDistance > minDistance)
                {
                    minimum = exitDistance;
                    selectedObject = selectableObjects3D[i];
                }
            }
            return selectedObject;
        }


        public override void Draw(DrawInfo drawInfo)
        {

        }

        /// <summary>
        /// Always shows the mode and item count at the top left. During a drag it outlines the
        /// rectangle with four one-pixel strips stretched from the dot texture.
        /// </summary>
        public override void Draw2D(SpriteBatch spriteBatch, DrawInfo drawInfo)
        {
            spriteBatch.DrawString(screenFont, "SelectionMode: " + selection.SelectionMode.ToString(), new Vector2(20, 20), Color.White);
            spriteBatch.DrawString(screenFont, "Selection contains " + selection.Count.ToString() + " items", new Vector2(20, 40), Color.White);

            switch (state)
            {
                case SelectionToolState.Initial:
                    break;
                case SelectionToolState.DraggingBox:
                    {
                        spriteBatch.Draw(dotTexture, new Rectangle((int)topLeft.X, (int)topLeft.Y, width, 1), Color.White);
                        spriteBatch.Draw(dotTexture, new Rectangle((int)topLeft.X, (int)topLeft.Y, 1, height), Color.White);
                        spriteBatch.Draw(dotTexture, new Rectangle((int)topLeft.X, (int)bottomRight.Y, width, 1), Color.White);
                        spriteBatch.Draw(dotTexture, new Rectangle((int)bottomRight.X, (int)topLeft.Y, 1, height), Color.White);

                        break;
                    }
                default:
                    break;
            }
        }

        public override void ToolStart() { }

        public override void ToolEnd() { }

        private void StartSelection()
        {
            initialScreenPosition = Cursor.Position;
            // Either Ctrl key at press time turns the drag into a toggle against the existing
            // selection.
            append = InputState.IsKeyDown(Keys.LeftControl) || InputState.IsKeyDown(Keys.RightControl);
            state = SelectionToolState.DraggingBox;
        }

        /// <summary>
        /// Commits the selection and returns to Initial. If ReturnTool is set, it switches to that
        /// tool once and clears the name.
        /// </summary>
        private void EndSelection()
        {
            selection.EndSelection();
            state = SelectionToolState.Initial;

            if (returnTool != "")
            {
                toolHandler.SelectTool(returnTool);
                returnTool = "";
            }
        }
    }
}
