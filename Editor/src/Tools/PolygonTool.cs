/*
 * Lets the user click points on the XZ plane to outline a polygon, then raises PolygonCreated with
 * a PhysicsPolygon built from those points. Update stores the cursor's plane position, snapped
 * unless Ctrl is held, in targetPoint. HandleInput moves between the Initial and Drawing states on
 * left click, Backspace, Escape and right click. Draw renders the collected points plus the live
 * target as a line strip from the vertices array, whose entries AddPoint keeps aligned with
 * collectedPoints by index. Static members hold the PolygonNode types found by reflection and the
 * selected one, shared across instances, and raise an event when the selection changes.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

using GameEngine;
using GameEngine.ScreenSystem;
using ScreenSystem = GameEngine.ScreenSystem;
using GameEngine.Cameras;
using GameEngine.Helpers;
using GameEngine.Xml;

using Editor.Data;


namespace Editor.Tools
{
    public class PolygonTool : Tool
    {
        #region Fields
        /// <summary>
        /// Points in XZ, stored as (X, Z). vertices[i] mirrors collectedPoints[i] for every
        /// collected index.
        /// </summary>
        private List<Vector2> collectedPoints = new List<Vector2>();

        private PhysicsPolygonDrawerState state;

        /// <summary>
        /// Starts with room for 32 vertices. CheckArraySize doubles it when needed.
        /// </summary>
        private VertexPositionColor[] vertices = new VertexPositionColor[32];
        /// <summary>
        /// Created on the first draw that has a line to render, once a graphics device is
        /// available.
        /// </summary>
        private VertexDeclaration decl;

        private Plane xzPlane = new Plane(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 0, 1));

        /// <summary>
        /// Null when the cursor has no position on the plane. Clicks are ignored then.
        /// </summary>
        private Vector2? targetPoint;
        private Effect primitivesEffect;
        private SpriteFont screenFont;
        #endregion

        #region Events

        /// <summary>
        /// Static and seeded with an empty handler, so invoking it never needs a null check.
        /// </summary>
        static event EventHandler selectedPolygonTypeChanged = (sender, e) => { };

        public static event EventHandler SelectedPolygonTypeChanged
        {
            add { selectedPolygonTypeChanged += value; }
            remove { selectedPolygonTypeChanged -= value; }
        }

        #endregion

        #region Properties
        /// <summary>
        /// List of Polygon types
        /// </summary>
        public static List<Type> PolygonTypes { get; private set; }

        private static int selectedTypeIndex = 0;
        /// <summary>
        /// Gets/Sets the currently selected types index
        /// </summary>
        public static int SelectedTypeIndex
        {
            get { return selectedTypeIndex;}
            set {
                // Only a real change raises the event, and it is raised with null sender and args.
                // Any int is stored; an out-of-range index throws later from SelectedType's
                // getter.
                if (selectedTypeIndex == value) return; // No change!
                selectedTypeIndex = value; 
                selectedPolygonTypeChanged(null,null); // invoke the event
            }
        }

        /// <summary>
        /// Gets/Sets the currently selected type
        /// </summary>
        public static Type SelectedType
        {
            get { return PolygonTypes[SelectedTypeIndex]; }
            set {
                // Linear search for the type. Assigning through SelectedTypeIndex raises the
                // change event.
                for (int i = 0; i < PolygonTypes.Count; i++) if (PolygonTypes[i] == value) { SelectedTypeIndex = i; return; }
                // Thrown when the type is not in PolygonTypes.
                throw new Exception("Type is not PolygonNode or derived from PolygonNode");
            
            }
        }

        public static void CycleSelectedPolygonType()
        {
            // Wraps around; with 3 types, index 2 goes to 0. An empty PolygonTypes list makes the
            // modulo throw DivideByZeroException.
            SelectedTypeIndex = (SelectedTypeIndex + 1) % PolygonTypes.Count;
        }

        #endregion

        #region Init

        /// <summary>
        /// Fills the type list by reflection. The selection stays at index 0 unless PolygonWallNode
        /// is among the types found.
        /// </summary>
        static PolygonTool()
        {
            PolygonTypes = new List<Type>();
            PolygonTypes.AddRange( NodeReflector.GetNodeTypes(typeof(PolygonNode)));
            
            if (PolygonTypes.Contains(typeof(PolygonWallNode))) SelectedType = typeof(PolygonWallNode);

            
        }

        /// <summary>
        /// Creates a new polygon tool.
        /// </summary>
        /// <param name="camera">the camera controlled by the tool.</param>
        /// <param name="handler">the tool handler.</param>
        public PolygonTool(OrthoOrbitCamera camera, ToolHandler handler)
            :base(camera,handler)
        {
            Name = "PolygonTool";
        }
        #endregion

        #region Events
        public class PolygonEventArgs : EventArgs
        {
            public PhysicsPolygon Polygon;

        }
        /// <summary>
        /// Instance event, seeded with an empty handler so FinishDrawing can raise it directly.
        /// </summary>
        public event EventHandler<PolygonEventArgs> PolygonCreated = (sender, e) => { };
        #endregion

        #region Virtual Method Overrides

        public override void LoadContent(ContentManager content)
        {
            primitivesEffect = content.Load<Effect>("primitives");
            screenFont = content.Load<SpriteFont>("Fonts/Arial");
        }

        private bool snap = true;
        /// <summary>
        /// Distance in plane units within which a click near the first point offers to close the
        /// polygon.
        /// </summary>
        private float snapToEndDistance = 2f;
        public override void HandleInput(GameTime gameTime)
        {
            // Holding Ctrl turns snapping off for the next cursor sample in Update.
            if ( ScreenSystem.InputState.IsKeyDown(Keys.LeftControl) || ScreenSystem.InputState.IsKeyDown(Keys.RightControl) )
            {
                snap = false;
            }
            else
            {
                snap = true;
            }

            // T cycles the polygon type in either state.
            if (ScreenSystem.InputState.KeyReleased(Keys.T))
            {
                CycleSelectedPolygonType();
            }

            switch (state)
            {
                case PhysicsPolygonDrawerState.Initial:
                    EnableControls(Controls.All);
                    if ( ScreenSystem.InputState.MouseReleased(MouseButton.Left) && targetPoint.HasValue )
                    {
                        // The list is empty in this state, so the first point goes to slot 0 in
                        // both arrays.
                        vertices[collectedPoints.Count] = new VertexPositionColor(new Vector3(targetPoint.Value.X, 0, targetPoint.Value.Y), Color.White);
                        collectedPoints.Add(targetPoint.Value);
                        state = PhysicsPolygonDrawerState.Drawing;
                    }
                    break;

                case PhysicsPolygonDrawerState.Drawing:
                    // Every control except CameraToggle runs. Backspace therefore removes points
                    // here instead of switching the camera mode.
                    EnableControls(Controls.CameraToggle,true);
                    if ( ScreenSystem.InputState.MouseReleased(MouseButton.Left) && targetPoint.HasValue)
                    {
                        // Closing is offered only once 3 points exist. With points (0,0), (10,0),
                        // (10,10), a click at (1,1) is about 1.41 from the first point, which is
                        // under 2, so the dialog appears.
                        if (collectedPoints.Count > 2)
                        {
                            Vector2 snapTest = (targetPoint.Value - collectedPoints[0]);
                            if (snapTest.Length() < snapToEndDistance)
                            {
                                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(
                                     "Do you want to close this polygon?",
                                     "Finish Polygon?",
                                     System.Windows.Forms.MessageBoxButtons.YesNo);

                                // Yes finishes without adding the click. No adds it as an ordinary
                                // point.
                                if ( result == System.Windows.Forms.DialogResult.Yes)
                                {
                                    FinishDrawing();
                                }
                                else
                                {
                                    AddPoint();
                                }
                            }
                            else
                            {
                                AddPoint();
                            }
                        }
                        else
                        {
                            AddPoint();
                        }
                    }

                    if (ScreenSystem.InputState.KeyReleased(Keys.Back))
                    {
                        // Drawing always holds at least one point here, and removing the last one
                        // returns to Initial. The stale vertex is ignored because Draw counts from
                        // collectedPoints.
                        collectedPoints.RemoveAt(collectedPoints.Count - 1);
                        if (collectedPoints.Count == 0) state = PhysicsPolygonDrawerState.Initial;
                    }

                    if ( ScreenSystem.InputState.KeyReleased(Keys.Escape) )
                    {
                        // Escape discards the points without raising PolygonCreated.
                        Reset();
                    }

                    if (ScreenSystem.InputState.MouseReleased(MouseButton.Right))
                    {
                        // Right click finishes. With fewer than 3 points, FinishDrawing drops them
                        // without an event.
                        FinishDrawing();
                    }

                    break;
            }
        }

        public override void Update(GameTime gameTime)
        {
            targetPoint = Cursor.GetXZPlanePosition(snap);
        }

        public override void Draw(DrawInfo drawInfo)
        {
            // Collected points plus the target when present. For example, 3 points and a target
            // give 4 vertices and 3 line segments.
            int numelements = (targetPoint.HasValue ? collectedPoints.Count + 1 : collectedPoints.Count);

            // At least two vertices are needed to draw a segment.
            if (numelements > 1)
            {
                if (decl == null) decl = new VertexDeclaration(drawInfo.GraphicsDevice, VertexPositionColor.VertexElements);

                drawInfo.GraphicsDevice.VertexDeclaration = decl;

                if (targetPoint.HasValue)
                {
                    // The target fills the slot just past the last point, in red. AddPoint later
                    // overwrites it with a white vertex if that point is kept.
                    vertices[collectedPoints.Count].Color = Color.Red;
                    vertices[collectedPoints.Count].Position = new Vector3(targetPoint.Value.X, 0, targetPoint.Value.Y);
                }

                // Vertex positions are already world coordinates, so only view times projection is
                // passed.
                primitivesEffect.Parameters["WorldViewProj"].SetValue(drawInfo.Camera.View * drawInfo.Camera.Projection);
                primitivesEffect.Parameters["Color"].SetValue(Color.White.ToVector4());
                primitivesEffect.Begin();
                foreach (EffectPass pass in primitivesEffect.CurrentTechnique.Passes)
                {
                    pass.Begin();
                    drawInfo.GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineStrip, vertices, 0, numelements - 1);
                    pass.End();
                }
                primitivesEffect.End();
            }
        }

        public override void Draw2D(SpriteBatch spriteBatch, DrawInfo drawInfo)
        {
            // draw active properties.

            Vector2 textPosition = new Vector2(5, 5);
            // Lines are 20 pixels apart: the selected type's name, then the target, then each
            // collected point.
            spriteBatch.DrawString(screenFont, SelectedType.Name, textPosition, Color.White);
            textPosition.Y += 20;

            if ( targetPoint.HasValue )
                spriteBatch.DrawString(screenFont, "Target Point : " + targetPoint.ToString(), textPosition, Color.White);
            else 
                spriteBatch.DrawString(screenFont, "Target Point : null", textPosition, Color.White);
            textPosition.Y += 20;
            for (int i = 0; i < collectedPoints.Count; i++)
            {
                spriteBatch.DrawString(screenFont, "Point "+i+": "+collectedPoints[i].ToString(), textPosition, Color.White);
                textPosition.Y += 20;
            }
        }

        #endregion

        private void CheckArraySize()
        {
            // Two free slots are needed, one for the point being added and one for the target
            // drawn after it. With length 32, 30 points pass; 31 points need 33 slots, so the
            // array grows to 64.
            if (vertices.Length < collectedPoints.Count+2)
            {
                // resize the verticies
                VertexPositionColor[] resized = new VertexPositionColor[vertices.Length * 2];
                for (int index = 0; index < vertices.Length; index++)
                {
                    resized[index] = vertices[index];
                }
                vertices = resized;

            }
        }

        /// <summary>
        /// Only the list is cleared; the vertex contents are left and are overwritten as new points
        /// arrive.
        /// </summary>
        private void Reset()
        {
            collectedPoints.Clear();
            state = PhysicsPolygonDrawerState.Initial;
        }

        private void FinishDrawing()
        {
            if (collectedPoints.Count > 2)
            {
                // ToArray gives the polygon its own array, separate from the list that is replaced
                // below.
                PhysicsPolygon poly = new PhysicsPolygon(collectedPoints.ToArray());
                poly.SetEffect(primitivesEffect);

                PolygonEventArgs e = new PolygonEventArgs();
                e.Polygon = poly;
                PolygonCreated(this, e);
            }
            collectedPoints = new List<Vector2>();
            state = PhysicsPolygonDrawerState.Initial;

        }

        /// <summary>
        /// Callers check targetPoint.HasValue first. The array is grown before writing at the new
        /// point's index.
        /// </summary>
        private void AddPoint()
        {
            CheckArraySize();
            vertices[collectedPoints.Count] = new VertexPositionColor(new Vector3(targetPoint.Value.X, 0, targetPoint.Value.Y), Color.White);
            collectedPoints.Add((Vector2)targetPoint);
        }

        public override void ToolStart()
        {
        }

        /// <summary>
        /// Leaving the tool drops any polygon still being drawn.
        /// </summary>
        public override void ToolEnd()
        {
            Reset();
        }
    }
}
