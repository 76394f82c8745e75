/*
 * Edits polygon outlines on the XZ plane in three modes: Enter toggles between SelectAndMove and
 * AddAndRemove, and Moving lasts while selected points are dragged. HandleInput reads keys and
 * mouse and changes state, and Update takes the cursor position, snapped to the grid unless Shift
 * is held. In AddAndRemove, Update finds the polygon edge nearest the cursor; in Moving, it drags
 * the selected points. closestPoint and secondPoint hold that edge's two ends and are read by
 * HandleInput and Draw. ToolStart and ToolEnd put the shared selection into point mode and restore
 * it, except around a temporary hand-off to the selection tool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine;
using GameEngine.Cameras;
using GameEngine.ScreenSystem;
using GameEngine.Xml;
using GameEngine.Helpers;
using Microsoft.Xna.Framework.Input;

namespace Editor.Tools
{
    class PolyModifierTool : Tool
    {
        /// <summary>
        /// Selection mode in force before this tool started, put back by ToolEnd.
        /// </summary>
        private SelectionMode lastSelectionMode;
        /// <summary>
        /// Local values of the selected points at the start of a drag, kept in the same order as
        /// selectedPoints. Update adds the cursor offset to these saved values rather than to the
        /// current ones, so the offset does not build up from frame to frame.
        /// </summary>
        private List<Vector2> initialPositions = new List<Vector2>();
        /// <summary>
        /// The end of the nearest edge that lies closer to the cursor along the edge; a null
        /// Container means no edge is currently chosen.
        /// </summary>
        private SelectionPoint closestPoint = new SelectionPoint(null, 0);
        public SelectionPoint ClosestPoint
        {
            get { return closestPoint; }
        }
        /// <summary>
        /// The other end of the same edge, always in the same Container as closestPoint.
        /// </summary>
        private SelectionPoint secondPoint = new SelectionPoint(null, 0);
        public SelectionPoint SecondPoint
        {
            get { return secondPoint; }
        }

        /// <summary>
        /// Set when a click is handed to the selection tool, so the next ToolEnd and ToolStart
        /// leave the point selection mode alone.
        /// </summary>
        private bool tempToolChange;
        /// <summary>
        /// Cursor position as (X, Z) on the ground plane, or null when the cursor gives no plane
        /// position.
        /// </summary>
        Vector2? currentPosition;

        SpriteFont screenFont;
        Effect primitivesEffect;

        SelectionHandler selection;
        SelectionPoint[] selectedPoints;

        /// <summary>
        /// Three line segments drawn in AddAndRemove: 0-1 from the cursor to closestPoint, 2-3 from
        /// the cursor to secondPoint, and 4-5 a normal from the edge midpoint.
        /// </summary>
        VertexPositionColor[] vertices = new VertexPositionColor[6];

        bool snap = true;

        /// <summary>
        /// World (X, Z) of the selected point that was grabbed; the drag offset is measured from
        /// here.
        /// </summary>
        Vector2 startingPosition;
        PolyModToolMode state;

        /// <summary>
        /// Polygons searched in AddAndRemove. This must be set through SetObjectCollections before
        /// Update runs in that mode, because the foreach throws on null.
        /// </summary>
        List<PolygonNode> selectableObjects2D;

        public PolyModifierTool(OrthoOrbitCamera camera, ToolHandler handler)
            : base(camera, handler)
        {
            this.Name = "PolygonModifierTool";

            this.selection = handler.Selection;
            // Colours are set once here; Draw only changes positions.
            this.vertices[0].Color = this.vertices[1].Color = Color.Yellow;
            this.vertices[2].Color = this.vertices[3].Color = Color.Green;
            this.vertices[4].Color = this.vertices[5].Color = Color.White;
        }

        public void SetObjectCollections(List<PolygonNode> sel2DCollection)
        {
            this.selectableObjects2D = sel2DCollection;
        }

        public override void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            this.screenFont = content.Load<SpriteFont>("Fonts/Arial");

            this.primitivesEffect = content.Load<Effect>("primitives");
        }

        public override void HandleInput(GameTime gameTime)
        {
            base.EnableControls(this.enabledControls);

            if (InputState.IsKeyDown(Keys.LeftShift) || InputState.IsKeyDown(Keys.RightShift))
            {
                this.snap = false;
            }
            else
            {
                this.snap = true;
            }

            // Enter is ignored while Moving. Leaving AddAndRemove clears the chosen edge, so Draw
            // and later clicks do not use a stale one.
            if (InputState.KeyReleased(Keys.Enter))
            {
                switch (this.state)
                {
                    case PolyModToolMode.SelectAndMove:
                        this.state = PolyModToolMode.AddAndRemove;
                        break;

                    case PolyModToolMode.AddAndRemove:
                        this.state = PolyModToolMode.SelectAndMove;
                        this.closestPoint.Container = this.secondPoint.Container = null;
                        break;
                }
            }

            switch (this.state)
            {
                case PolyModToolMode.SelectAndMove:

                    if (this.selection.Count > 0)
                    {
                        if (InputState.KeyReleased(Keys.Escape))
                        {
                            this.selection.ClearSelection();
                        }

                        // A click within 5 units on both X and Z of any selected point starts a
                        // drag of the whole selection. Any other click goes to the selection tool,
                        // as does a click when nothing is selected. The plane position's Y is
                        // compared with the points' world Z.
                        if (InputState.MousePressed(MouseButton.LeftButton))
                        {
                            Vector2? mousePosition = Cursor.GetXZPlanePosition();

                            if (mousePosition.HasValue)
                            {
                                this.selectedPoints = this.selection.GetPointSelection();

                                Vector2 startPoint = Vector2.Zero;
                                bool found = false;

                                for (int i = 0; i < this.selectedPoints.Length; i++)
                                {
                                    if (Math.Abs(this.selectedPoints[i].WorldPosition.X - mousePosition.Value.X) <= 5.0f &&
                                        Math.Abs(this.selectedPoints[i].WorldPosition.Z - mousePosition.Value.Y) <= 5.0f)
                                    {
                                        found = true;

                                        // The anchor is the grabbed point's own position, not the
                                        // click, so a click a few units off the point does not add
                                        // that gap to the move.
                                        startPoint.X = this.selectedPoints[i].WorldPosition.X;
                                        startPoint.Y = this.selectedPoints[i].WorldPosition.Z;
                                        break;
                                    }
                                }

                                if (found)
                                {
                                    this.startingPosition = startPoint;

                                    this.initialPositions.Clear();

                                    // Saved in the same order as selectedPoints, because Update
                                    // pairs them by index.
                                    for (int i = 0; i < this.selectedPoints.Length; i++)
                                    {
                                        this.initialPositions.Add(this.selectedPoints[i].Value);
                                    }

                                    this.state = PolyModToolMode.Moving;
                                }
                                else
                                {
                                    // Marks the hand-off so that ToolEnd and ToolStart skip
                                    // restoring and saving the selection mode.
                                    this.tempToolChange = true;

                                    this.toolHandler.SwitchTemporarilyToSelection(gameTime);
                                }
                            }
                        }
                    }
                    else if (InputState.MousePressed(MouseButton.LeftButton))
                    {
                        this.tempToolChange = true;

                        this.toolHandler.SwitchTemporarilyToSelection(gameTime);
                    }
                    break;

                case PolyModToolMode.AddAndRemove:
                    {
                        if (InputState.MouseReleased(MouseButton.LeftButton) && this.closestPoint.Container != null)
                        {
                            // The new point is inserted between the edge's two ends, which Update
                            // always picks as neighbours. For the edge (2,3), Min is 2, so the
                            // point goes in at index 3. For the closing edge of a 5-point polygon
                            // (indices 0 and 4), it is appended at index 5 instead.
                            int addPosition = Math.Min(this.closestPoint.Index, this.secondPoint.Index);

                            if (addPosition == 0 &&
                                Math.Max(this.closestPoint.Index, this.secondPoint.Index) == (this.closestPoint.Container.Points.Count - 1))
                            {
                                addPosition = this.closestPoint.Container.Points.Count;
                            }
                            else
                            {
                                addPosition++;
                            }

                            // The cursor position is made local to the polygon by subtracting the
                            // polygon's world X and Z.
                            Vector2 posToAdd = this.currentPosition.Value;

                            posToAdd.X -= this.closestPoint.Container.WorldPosition.X;
                            posToAdd.Y -= this.closestPoint.Container.WorldPosition.Z;

                            this.closestPoint.Container.AddPoint(addPosition, posToAdd);
                        }

                        // A right-click removes the nearest vertex, but a polygon is never reduced
                        // below three points.
                        if (InputState.MouseReleased(MouseButton.RightButton) &&
                            this.closestPoint.Container != null && this.closestPoint.Container.Points.Count > 3)
                        {
                            this.closestPoint.Container.RemovePoint(this.closestPoint.Index);
                        }

                        if (InputState.KeyReleased(Keys.R) && this.closestPoint.Container != null)
                        {
                            this.closestPoint.Container.ChangeWinding();
                        }

                    }
                    break;

                case PolyModToolMode.Moving:
                    if (InputState.MouseReleased(MouseButton.LeftButton))
                    {
                        this.state = PolyModToolMode.SelectAndMove;
                    }
                    break;
            }
        }

        public override void Update(GameTime gameTime)
        {
            this.currentPosition = Cursor.GetXZPlanePosition();

            if (this.snap && this.currentPosition.HasValue)
            {
                this.currentPosition = new Vector2(Cursor.XzGrid.Snap(this.currentPosition.Value.X),
                    Cursor.XzGrid.Snap(this.currentPosition.Value.Y));
            }

            switch (this.state)
            {
                case PolyModToolMode.AddAndRemove:
                    {
                        // The edge is reset every frame, so a cursor off the plane leaves no edge
                        // chosen.
                        this.closestPoint.Container = null;
                        this.secondPoint.Container = null;

                        if (!this.currentPosition.HasValue)
                        {
                            break;
                        }

                        this.selectedPoints = this.selection.GetPointSelection();

                        float minDistToPoint = float.MaxValue;
                        float minDistToProj = float.MaxValue;

                        // startIndex trails endIndex, starting at the last point, so the closing
                        // edge is included. For 4 points, the edges visited are (3,0), (0,1),
                        // (1,2) and (2,3).
                        foreach (PolygonNode poly in this.selectableObjects2D)
                        {
                            Vector2 objPos = new Vector2(poly.WorldPosition.X, poly.WorldPosition.Z);
                            int startIndex = poly.Points.Count - 1;
                            for (int endIndex = 0; endIndex < poly.Points.Count; endIndex++)
                            {
                                Vector2 startPoint = poly.Points[startIndex] + objPos;
                                Vector2 endPoint = poly.Points[endIndex] + objPos;

                                Vector2 borderSegment = endPoint - startPoint;

                                Vector2 borderSegmentNorm = Vector2.Normalize(borderSegment);

                                Vector2 cursorToStart = this.currentPosition.Value - startPoint;
                                Vector2 cursorToEnd = this.currentPosition.Value - endPoint;

                                // These are the absolute lengths of the cursor's offsets from each
                                // end, measured along the edge. They add up to the edge length
                                // only when the cursor projects inside the segment. For an edge
                                // from (0,0) to (10,0) and a cursor at (4,3), they are 4 + 6 = 10,
                                // so the difference is 0. For a cursor at (12,3), they are 12 + 2
                                // = 14, so the difference is 4 and the cursor is outside.
                                float projCursorLength = Math.Abs(Vector2.Dot(borderSegmentNorm, cursorToStart));
                                float projEndLength = Math.Abs(Vector2.Dot(borderSegmentNorm, cursorToEnd));
                                float segmentScalarLength = Math.Abs(Vector2.Dot(borderSegmentNorm, borderSegment));

                                float midpointDiff = projCursorLength + projEndLength - segmentScalarLength;

                                float distToPoint;
                                float distToProj;

                                // Outside the segment, the distance is the squared distance to the
                                // end with the smaller projection, which is the nearer end.
                                if (midpointDiff - 0.0001f > 0)
                                {
                                    if (projCursorLength > projEndLength)
                                    {
                                        distToPoint = Vector2.Subtract(this.currentPosition.Value, endPoint).LengthSquared();
                                    }
                                    else
                                    {
                                        distToPoint = cursorToStart.LengthSquared();
                                    }

                                    distToProj = Math.Min(projCursorLength, projEndLength);
                                }
                                else
                                {
                                    // Inside the segment, the along-edge part is removed from
                                    // cursorToStart, leaving the squared perpendicular distance.
                                    // With the example above, (4,3) - 4*(1,0) = (0,3), which gives
                                    // 9.
                                    distToPoint = (cursorToStart - projCursorLength * borderSegmentNorm).LengthSquared();
                                    distToProj = Math.Min(projCursorLength, projEndLength);
                                }

                                // A clearly smaller distance wins. Distances within 0.0001 of each
                                // other count as a tie, as at a vertex shared by two edges, and
                                // the edge with the smaller distToProj wins the tie.
                                bool changeSelected = false;

                                if (distToPoint - 0.0001f < minDistToPoint)
                                {
                                    if (Math.Abs(minDistToPoint - distToPoint) < 0.0001)
                                    {
                                        if (distToProj < minDistToProj)
                                        {
                                            changeSelected = true;
                                        }
                                    }
                                    else
                                    {
                                        changeSelected = true;
                                    }
                                }

                                if (changeSelected)
                                {
                                    this.closestPoint.Container = this.secondPoint.Container = poly;

                                    // The end with the smaller projection becomes closestPoint,
                                    // which makes it the vertex that a right-click removes.
                                    if (projCursorLength > projEndLength)
                                    {
                                        this.closestPoint.Index = endIndex;
                                        this.secondPoint.Index = startIndex;
                                    }
                                    else
                                    {
                                        this.closestPoint.Index = startIndex;
                                        this.secondPoint.Index = endIndex;
                                    }

                                    minDistToPoint = distToPoint;

                                    minDistToProj = distToProj;
                                }

                                startIndex = endIndex;
                            }
                        }
                    }
                    break;

                case PolyModToolMode.Moving:
                    {
                        if (this.currentPosition.HasValue)
                        {
                            // The same offset from the grab anchor is applied to every saved
                            // position, so the selected points keep their shape while they move.
                            // Each container is marked dirty so that it picks up the change.
                            Vector2 globalApplyVector = this.currentPosition.Value - this.startingPosition;

                            for (int i = 0; i < this.selectedPoints.Length; i++)
                            {
                                this.selectedPoints[i].Value = (this.initialPositions[i] + globalApplyVector);

                                this.selectedPoints[i].Container.Dirty();
                            }
                        }
                    }
                    break;
            }
        }

        public override void Draw2D(SpriteBatch spriteBatch, DrawInfo drawInfo)
        {
            base.Draw2D(spriteBatch, drawInfo);

            spriteBatch.DrawString(this.screenFont, "Current mode: " + this.state.ToString() + ", press enter to change",
                new Vector2(20, 20), Color.White);

            if (this.state == PolyModToolMode.AddAndRemove)
            {
                spriteBatch.DrawString(this.screenFont, "Press R the change the winding of the current polygon",
                    new Vector2(20, 40), Color.White);
            }

            if (this.currentPosition.HasValue)
            {
                spriteBatch.DrawString(this.screenFont, "Current position: " + (this.currentPosition == null ? "null" : this.currentPosition.Value.ToString()),
                    new Vector2(20, 60), Color.White);
            }
        }

        public override void Draw(DrawInfo drawInfo)
        {
            if (this.state == PolyModToolMode.AddAndRemove && this.closestPoint.Container != null && this.secondPoint.Container != null)
            {
                this.vertices[0].Position = new Vector3(this.currentPosition.Value.X, 0.0f, this.currentPosition.Value.Y);
                this.vertices[1].Position = this.closestPoint.WorldPosition;

                this.vertices[2].Position = new Vector3(this.currentPosition.Value.X, 0.0f, this.currentPosition.Value.Y);
                this.vertices[3].Position = this.secondPoint.WorldPosition;

                Vector2 startVertex;
                Vector2 endVertex;

                // The edge is oriented in the polygon's point order, with the modulo handling the
                // wrap: in a 4-point polygon, index 3 is followed by 0. The normal (-y, x) is that
                // segment turned a quarter turn, so the side it points to follows the point order.
                if (((this.closestPoint.Index + 1) % this.closestPoint.Container.Points.Count) == this.secondPoint.Index)
                {
                    startVertex = this.closestPoint.Value;
                    endVertex = this.secondPoint.Value;
                }
                else
                {
                    startVertex = this.secondPoint.Value;
                    endVertex = this.closestPoint.Value;
                }

                Vector2 segment = endVertex - startVertex;

                Vector3 normal = new Vector3(-segment.Y, 0.0f, segment.X);

                normal.Normalize();

                // The white line starts at the edge midpoint and runs 25 units along the normal.
                this.vertices[4].Position = this.closestPoint.WorldPosition + 0.5f * (this.secondPoint.WorldPosition - this.closestPoint.WorldPosition);
                this.vertices[5].Position = this.vertices[4].Position + (normal * 25.0f);

                // No world matrix is applied, because the vertices already hold world positions.
                this.primitivesEffect.Parameters["WorldViewProj"].SetValue(drawInfo.Camera.View * drawInfo.Camera.Projection);
                this.primitivesEffect.Parameters["Color"].SetValue(Color.White.ToVector4());

                this.primitivesEffect.Begin();
                foreach (EffectPass pass in this.primitivesEffect.CurrentTechnique.Passes)
                {
                    pass.Begin();
                    // The six vertices form three separate lines in the LineList.
                    drawInfo.GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineList, this.vertices, 0, 3);
                    pass.End();
                }
                primitivesEffect.End();
            }
        }

        public override void ToolStart()
        {
            base.ToolStart();

            // Returning from a temporary hand-off only clears the flag, keeping the mode that was
            // saved earlier. Otherwise, the current mode is saved and point selection is forced.
            if (this.tempToolChange)
            {
                this.tempToolChange = false;
            }
            else
            {
                this.lastSelectionMode = this.selection.SelectionMode;

                this.selection.SelectionMode = SelectionMode.SelectPoints;
            }
        }

        public override void ToolEnd()
        {
            base.ToolEnd();

            // While a temporary hand-off is in progress, the point mode is left in place so that
            // it is still set when this tool resumes.
            if (!this.tempToolChange)
            {
                this.selection.SelectionMode = this.lastSelectionMode;
            }
        }
    }
}
