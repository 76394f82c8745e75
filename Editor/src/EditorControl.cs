/*
 * Hosts an XNA scene editor view inside a WinForms control. Initialize builds the renderer, grids,
 * camera, tools and drawers, and fills two flat lists, object nodes and polygon nodes, from the
 * forest; those lists are rebuilt whenever a node is added or removed. The static UpdateLoop runs
 * while no window message is pending. It feeds input only when a registered control has focus,
 * then calls Update, BeginDraw, Draw and Present on each active control. Initialize, Update and
 * Draw all dereference forest, so it must be assigned first, for example by forest_NodeAdded.
 */
#region using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using GameEngine;
using GameEngine.Xml;
using GameEngine.Helpers;
using ScreenSystem = GameEngine.ScreenSystem;
using WinFormsGraphicsDevice;
using System.Windows.Forms;
using Editor.Tools;
using System.Threading;
using System.Runtime.InteropServices;
using System.Security;
using PririRa.XNA;

#endregion

namespace Editor
{
    public class EditorControl : GraphicsDeviceControl
    {
        /// <summary>
        /// Used by GridResize, which shrinks the grid for any value other than Larger.
        /// </summary>
        public enum GridChange
        {
            Larger,
            Smaller,
        }

        /// <summary>
        /// The editor's own content, rooted at "Content"; it supplies the primitives effect, cursor
        /// texture, font and tool content.
        /// </summary>
        public ContentManager Content;
        /// <summary>
        /// Assigned from outside; the renderer and geometry drawer load from it in Initialize, and
        /// the renderer reloads from it after every device reset.
        /// </summary>
        public ContentManager GameContent;
        /// <summary>
        /// Initialize loads this after CreateGrids has already run, so the grids only get the
        /// loaded effect from the second pair of grid Initialize calls near the end of Initialize.
        /// </summary>
        public Effect primitivesEffect;
        public SpriteFont screenFont;
        SpriteBatch spriteBatch;
        PolygonDrawer polyDrawer;
        
        public GameEngine.Cameras.OrthoOrbitCamera camera;
        public DrawInfo drawInfo;
        public Grid xzGrid;
        public Grid xyGrid;
        GamePrototype.GeometryDrawer geometryDrawer;
        GamePrototype.DeferredRenderer renderer;
        public ForestHandler forest;
        Texture2D cursorTexture;
        
        public static Form Form;

        private bool dirty = true;
        /// <summary>
        /// UpdateLoop neither updates nor draws a control whose Active is false.
        /// </summary>
        private bool active = true;
        protected long ticksAtLastRender = XNAUtil.CurrentTickCount;
        /// <summary>
        /// Cached name of the active tool; Update compares it with ToolHandler.ActiveTool.Name to
        /// catch tool switches made by the tools themselves.
        /// </summary>
        private string toolName = "SelectionTool";

        public ToolHandler ToolHandler;
        public HelperDrawer helperDrawer;
    
        public TilesetDebug tilesetDebugDrawer;


        List<INodeUpdateable> updateRoots = new List<INodeUpdateable>();
        Queue<INodeRenderable> renderQueue = new Queue<INodeRenderable>();

        /// <summary>
        /// Cleared and refilled in place and never reassigned, so these are the same list instances
        /// passed to the tools in Initialize.
        /// </summary>
        List<ObjectNode> selectableModels = new List<ObjectNode>();
        List<PolygonNode> polygons = new List<PolygonNode>();

        #region events

        public event ToolChangedHandler ToolChanged;
        public event GridVisibilityChangedHandler GridVisibilityChanged;
        public event SelectionChangedHandler SelectionChanged;
        public event EventHandler Initialized;

        #endregion

        #region properties

        public bool Dirty
        {
            get { return dirty; }
            set { dirty = value; }
        }

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        /// <summary>
        /// Setting grid visibility through these properties raises no GridVisibilityChanged, unlike
        /// SetGridVisibility and ToggleGridVisibility.
        /// </summary>
        public bool XZGridVisible
        {
            get { return xzGrid.Visible; }
            set { xzGrid.Visible = value; }
        }

        public bool XYGridVisible
        {
            get { return xyGrid.Visible; }
            set { xyGrid.Visible = value; }
        }

        public string ToolName
        {
            get { return toolName; }
        }

        #endregion

        /// <summary>
        /// The back buffer size may differ after a reset, so the renderer is disposed and rebuilt
        /// at the new width and height, then reloads its content.
        /// </summary>
        private void graphicsDeviceService_DeviceReset(object sender, EventArgs e)
        {
            Util.NullDispose(ref renderer);
            renderer = new GamePrototype.DeferredRenderer(GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight);
            renderer.LoadContent(GraphicsDevice, GameContent);
            
        }
       

        protected virtual void OnToolChanged(ToolChangeEventArgs e)
        {
            if (ToolChanged != null)
                ToolChanged(this, e);
        }

        /// <summary>
        /// The event fires only if the active tool's name differs after SelectTool; its new-tool
        /// argument is the requested string, not the name read back from the handler.
        /// </summary>
        public void SetTool(string newTool)
        {
            string previous = ToolHandler.ActiveTool.Name;
            ToolHandler.SelectTool(newTool);
            toolName = ToolHandler.ActiveTool.Name;
            if (toolName != previous)
                OnToolChanged(new ToolChangeEventArgs(previous, newTool));
        }

        protected virtual void OnGridVisibilityChanged(GridVisibilityChangedEventArgs e)
        {
            if (GridVisibilityChanged != null)
                GridVisibilityChanged(this, e);
        }

        /// <summary>
        /// Only "xy" and "xz" are recognised; any other string changes nothing and raises no event.
        /// </summary>
        public void ToggleGridVisibility(string whichGrid)
        {
            switch (whichGrid)
            {
                case "xy" :
                    xyGrid.Visible = !xyGrid.Visible;
                    OnGridVisibilityChanged(new GridVisibilityChangedEventArgs("xy", xyGrid.Visible));
                    break;

                case "xz" :
                    xzGrid.Visible = !xzGrid.Visible;
                    OnGridVisibilityChanged(new GridVisibilityChangedEventArgs("xz", xzGrid.Visible));
                    break;
            }
            
        }

        /// <summary>
        /// Unlike the visibility methods, any name other than "xz" falls through to the xy grid.
        /// </summary>
        public void GridResize(string whichGrid, GridChange change)
        {
            switch (whichGrid)
            {
                case "xy":
                default:
                    switch (change)
                    {
                        case GridChange.Larger:
                            xyGrid.ResizeLarger();
                            break;

                        case GridChange.Smaller:
                        default:
                            xyGrid.ResizeSmaller();
                            break;
                    }
                    break;

                case "xz":
                    switch (change)
                    {
                        case GridChange.Larger:
                            xzGrid.ResizeLarger();
                            break;

                        case GridChange.Smaller:
                        default:
                            xzGrid.ResizeSmaller();
                            break;
                    }
                    break;
            }
        }
       
        

        /// <summary>
        /// Raises GridVisibilityChanged even when the grid already had that visibility.
        /// </summary>
        public void SetGridVisibility(string whichGrid, bool newValue)
        {
            switch (whichGrid)
            {
                case "xy":
                    xyGrid.Visible = newValue;
                    OnGridVisibilityChanged(new GridVisibilityChangedEventArgs("xy", newValue));
                    break;

                case "xz":
                    xzGrid.Visible = newValue;
                    OnGridVisibilityChanged(new GridVisibilityChangedEventArgs("xz", newValue));
                    break;
            }
        }

        /// <summary>
        /// When the first selected node is an ObjectNode, the camera is aimed at its
        /// InitialPosition before subscribers hear of the change; an empty selection leaves the
        /// camera where it is.
        /// </summary>
        public void OnSelectionChanged(SelectionChangedEventArgs e)
        {

            if (e.SelectedNodes.Count > 0 && e.SelectedNodes[0] is ObjectNode)
                camera.Target = ((ObjectNode)e.SelectedNodes[0]).InitialPosition;

            if (SelectionChanged != null)
                SelectionChanged(this, e);
            
        }

        private void SelectionHandler_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnSelectionChanged(e);
        }

        /// <summary>
        /// Both grids are gridSize by gridSize. The xy grid starts hidden and is turned a quarter
        /// turn about the X axis, while the xz grid's visibility comes from showXZ.
        /// </summary>
        public void CreateGrids(int gridSize, bool showXZ)
        {
            xzGrid = new Grid(gridSize, gridSize, 10, new Color(0.5f,0.5f,0.5f,0.5f));

            xyGrid = new Grid(gridSize, gridSize, 10, Color.Orange);
            xyGrid.Visible = false;
            
            xzGrid.Visible = showXZ;
            xyGrid.Rotation = Quaternion.CreateFromAxisAngle(new Vector3(1,0,0), MathHelper.PiOver2);
            
            xzGrid.Initialize(graphicsDeviceService.GraphicsDevice, primitivesEffect);
            xyGrid.Initialize(graphicsDeviceService.GraphicsDevice, primitivesEffect);
        }

        /// <summary>
        /// The order matters: the renderer exists before its content loads, the camera exists
        /// before ToolHandler and the cursor take it, and the registration in controls comes before
        /// the first UpdateLoop pass can reach this control.
        /// </summary>
        protected override void Initialize()
        {
            graphicsDeviceService.DeviceReset += new EventHandler(graphicsDeviceService_DeviceReset);
            renderer = new GamePrototype.DeferredRenderer(GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight);

            MouseWheel += new MouseEventHandler(EditorControl_MouseWheel);
            MouseMove+= new MouseEventHandler(EditorControl_MouseMove);
            MouseEnter += new EventHandler(EditorControl_MouseEnter);
            MouseLeave += new EventHandler(EditorControl_MouseLeave);
            
            Content = new ContentManager(Services);
            Content.RootDirectory = "Content";
            
            drawInfo = new DrawInfo();

            renderer.LoadContent(GraphicsDevice, GameContent);

            CreateGrids(160, true);
            
            spriteBatch = new SpriteBatch(GraphicsDevice);
            
            primitivesEffect = Content.Load<Effect>("primitives");
            cursorTexture = Content.Load<Texture2D>("Hud/cursor");
            screenFont = Content.Load<SpriteFont>("Fonts/Arial");
            
            geometryDrawer = new GamePrototype.GeometryDrawer();
            geometryDrawer.Load(GameContent, graphicsDeviceService.GraphicsDevice);

            // The camera starts 1250 up and 1250 back, looks at the origin, uses near and far
            // planes of 1 and 100000, and runs in Tactical mode; Home in Update restores this
            // position.
            camera = new GameEngine.Cameras.OrthoOrbitCamera(MathHelper.PiOver4,
                new Vector3(0, 1250, 1250), Vector3.Zero, Vector3.Up, GraphicsDevice.Viewport, 1f,100000f, GameEngine.Cameras.CameraMode.Tactical);
           
            ToolHandler = new ToolHandler(camera);
            ToolHandler.LoadContent(Content);
            // Both tools receive the lists that UpdateUpdateables fills, so the selection and
            // point editing work on current scene contents.
            ToolHandler.GetTool<SelectionTool>().SetObjectCollections(selectableModels, polygons);
            ToolHandler.GetTool<PolyModifierTool>().SetObjectCollections(polygons);

            ToolHandler.Selection.SelectionChanged += new SelectionChangedHandler(SelectionHandler_SelectionChanged);
            helperDrawer = new HelperDrawer(primitivesEffect, GraphicsDevice);
            GameEngine.Helpers.Cursor.Initialize(cursorTexture, xyGrid, xzGrid, camera);

            xzGrid.Initialize(GraphicsDevice, primitivesEffect);
            xyGrid.Initialize(GraphicsDevice, primitivesEffect);
            
            tilesetDebugDrawer = new TilesetDebug(primitivesEffect, GraphicsDevice);

            drawInfo.GraphicsDevice = GraphicsDevice;
            
            // Registering in the static list is what makes UpdateLoop update and draw this
            // control; Dispose and the Disposed handler remove it again.
            controls.Add(this);
            Disposed += new EventHandler(EditorControl_Disposed);

            if (Initialized != null)
                Initialized(this, null);

            polyDrawer = new PolygonDrawer(primitivesEffect, GraphicsDevice);

             selectableModels.Clear();
            polygons.Clear();
       updateRoots.Clear();

            // Builds the object and polygon lists from whatever the forest already holds when the
            // control starts.
            forest.TraverseBreadthFirst(UpdateUpdateables);
        }

        /// <summary>
        /// Rather than removing just the one node, the handler rebuilds both lists by traversing
        /// the whole forest. Removed lights also leave PointLights, though Draw clears that list at
        /// the start of every frame anyway.
        /// </summary>
        public void forest_NodeRemoved(ForestHandler forest, string path, SceneNode node)
        {
          updateRoots.Clear();
            selectableModels.Clear();
           polygons.Clear();
            
            forest.TraverseBreadthFirst(UpdateUpdateables);

            if (node is IPointLight)
                drawInfo.PointLights.Remove(node as IPointLight);
        }

        /// <summary>
        /// Also stores the sender as forest, so adding a node is one way the control gets its
        /// forest.
        /// </summary>
        public void forest_NodeAdded(ForestHandler forest, string path, SceneNode node)
        {
            updateRoots.Clear();
            selectableModels.Clear();
            polygons.Clear();
            this.forest = forest;
            forest.TraverseBreadthFirst(UpdateUpdateables);

            if (node is IPointLight)
                drawInfo.PointLights.Add(node as IPointLight);
        }
        
        /// <summary>
        /// Traversal callback for each node; a node that is both an ObjectNode and a PolygonNode
        /// lands in both lists.
        /// </summary>
        private void UpdateUpdateables(ForestHandler sender, string path, SceneNode node)
        {
            
           
            ObjectNode model = node as ObjectNode;
            if (model != null)
                selectableModels.Add(model);
            PolygonNode poly = node as PolygonNode;
            if (poly != null)
                polygons.Add(poly);
        }

        private void EditorControl_Disposed(object sender, EventArgs e)
            {
            controls.Remove(this);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Marks every key release as handled before the base class raises KeyUp.
            e.Handled = true;
            base.OnKeyUp(e);
        }

        // The arrows move the camera, so they are no dialog keys that move the focus on.
        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Left || key == Keys.Right || key == Keys.Up || key == Keys.Down || base.IsInputKey(keyData);
        }

        /// <summary>
        /// Shared by all controls: any wheel event writes its delta here, and UpdateLoop forwards
        /// it only if a control has focus, then zeroes it, so a wheel step counts for one loop
        /// pass.
        /// </summary>
        static float scroll = 0f;

        private void EditorControl_MouseWheel(object sender, MouseEventArgs e)
        {
            scroll = e.Delta;
        }
        #region platform methods

        static List<EditorControl> controls = new List<EditorControl>();
        /// <summary>
        /// GameTime totals in UpdateLoop are measured from when this type is first initialised.
        /// </summary>
        static DateTime start = DateTime.Now;

        /// <summary>
        /// Output buffer for PeekMessage; AppStillIdle only uses the call's return value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PeekMsg
        {
            public IntPtr hWnd;
            public Message msg;
            public IntPtr wParam;
            public IntPtr lParam;
            public uint time;
            public System.Drawing.Point p;
        }

        /// <summary>
        /// With a zero window handle, zero filters and zero flags, PeekMessage checks the thread's
        /// whole queue for any message without removing it.
        /// </summary>
        [SuppressUnmanagedCodeSecurity]
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern bool PeekMessage(out PeekMsg msg, IntPtr hWnd, UInt32 messageFilterMin, UInt32 messageFilterMax, UInt32 flags);

        #endregion
        /// <summary>
        /// The scene goes through the deferred renderer first. Grids follow with alpha blending,
        /// and then, with depth testing off, selection helpers, polygon points and tool graphics
        /// draw on top, with 2D overlays last.
        /// </summary>
        protected override void Draw(GameTime gt)
        {
GraphicsDevice.Clear(Color.Black);
                // Emptied each frame; the point-light count tested below, after the recursive
                // draw, sets the ambient level.
                drawInfo.PointLights.Clear();
                drawInfo.UpdateOBBs = false;
            var viewport = drawInfo.GraphicsDevice.Viewport;

           // The viewport is saved before BeginRender and restored after it and after EndRender,
           // so later passes draw into the control's full viewport.
           renderer.BeginRender(drawInfo);
           drawInfo.GraphicsDevice.Viewport = viewport;
           Util.DrawRecursive(forest.Roots, gt, drawInfo);
            
// With no point lights in the scene, ambient is full at 1 so geometry stays visible; with any
// light it drops to 0.5.
if (drawInfo.PointLights.Count == 0)
                renderer.Ambient = 1f;
            else
                renderer.Ambient = 0.5f;
            geometryDrawer.Draw(drawInfo);
             renderer.EndRender(null);

             drawInfo.GraphicsDevice.Viewport = viewport;
             GraphicsDevice.RenderState.AlphaBlendEnable = true;
            GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
           
            xyGrid.Draw(drawInfo);
            xzGrid.Draw(drawInfo);
            GraphicsDevice.RenderState.AlphaBlendEnable = false;
            // Depth testing stays off from here on, so bounding boxes and point markers show
            // through geometry.
            GraphicsDevice.RenderState.DepthBufferEnable = false;
            
            for (int i = 0; i < selectableModels.Count; i++)
            {
                if (ToolHandler.Selection.Contains(selectableModels[i]))
                {
                    helperDrawer.DrawNodeBoundingBoxes(selectableModels[i], drawInfo);
                }
            }

            // draw multiselection bounding box
            if (ToolHandler.Selection.Count > 1)
            {
                // These markers only appear when more than one item is selected; Select2D draws
                // none.
                switch (ToolHandler.Selection.SelectionMode)
                {
                    case SelectionMode.Select2D:
                        break;
                    case SelectionMode.Select3D:
                        helperDrawer.DrawOrientedBoundingBox(Matrix.CreateFromQuaternion(ToolHandler.Selection.SelectionRotation), 
                            ToolHandler.Selection.SelectionExtent, 
                            ToolHandler.Selection.SelectionCenter, 
                            drawInfo, 
                            Color.CornflowerBlue);
                        break;
                    case SelectionMode.SelectPoints:
                        helperDrawer.DrawPoint(ToolHandler.Selection.SelectionCenter, drawInfo, Color.Red);
                        break;
                    default:
                        break;
                }
                
            }

            if (ToolHandler.Selection.SelectionMode == SelectionMode.SelectPoints)
            {

                PolyModifierTool tool = ToolHandler.GetTool<PolyModifierTool>();
                PolygonNode closestPolyNode = tool.ClosestPoint.Container;
                int closestPolyPointIndex = tool.ClosestPoint.Index;

                for (int i = 0; i < polygons.Count; i++)
                {
                    for (int j = 0; j < polygons[i].Points.Count; j++)
                    {
                        Color color = Color.Green;
                        // The closest point is red even if it is also selected; other selected
                        // points are white and the rest green.
                        if (closestPolyNode == polygons[i] && j == closestPolyPointIndex)
                        {
                            color = Color.Red;
                        }
                        else
                        if (ToolHandler.Selection.Contains(polygons[i], j))
                            color = Color.White;

                        // Polygon points are 2D and lie on the ground plane: X maps to X, Y maps
                        // to Z and height is 0. A point (3,4) on a polygon at world position
                        // (10,0,5) is drawn at (13,0,9).
                        helperDrawer.DrawPoint(new Vector3(polygons[i].Points[j].X, 0, polygons[i].Points[j].Y) + polygons[i].WorldPosition,
                            drawInfo, color);
                    }
                }
                
            }

            
            ToolHandler.ActiveTool.Draw(drawInfo);

            var objs = ToolHandler.Selection.Get3DSelection();
            // Only polygon nodes in the 3D selection are handed to the polygon drawer.
            polyDrawer.DrawPolys(forest, drawInfo, objs.Where(x => x is PolygonNode).Cast<PolygonNode>());

            // Tile markers are drawn only for root TileInfoNodes whose Tag is a TilesetNode; other
            // roots are skipped.
            foreach(var item in forest.Roots)
            {
                var tileInfo = item as TileInfoNode;
                if (tileInfo != null)
                {
                    var tileset = tileInfo.Tag as TilesetNode;
                    if (tileset == null)
                        continue;

                    tilesetDebugDrawer.DrawMarkers(tileset.TileSize, tileset.ExitSize, tileInfo.TileType, drawInfo);

                }
            }
            // SaveStateMode.SaveState restores the device render states when the batch ends, so
            // the blend and depth settings above survive the 2D pass.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            GameEngine.Helpers.Cursor.Draw2D(spriteBatch);
            ToolHandler.Draw2D(spriteBatch, drawInfo);


            spriteBatch.End();

        }

        /// <summary>
        /// Scene nodes update first, then the cursor, grids and camera, then the active tool
        /// handles input and updates, and keyboard shortcuts run last.
        /// </summary>
        public void Update(GameTime gt)
        {
           Util.UpdateRecursive(forest.Roots, gt, drawInfo);

            // Both casts use the ray from the camera toward its target, the view's centre line,
            // and the results are stored as cursor plane positions.
            GameEngine.Helpers.Cursor.GetXYPlanePosition(new Ray(camera.Position, Vector3.Normalize(camera.Target - camera.Position)), true);
            GameEngine.Helpers.Cursor.GetXZPlanePosition(new Ray(camera.Position, Vector3.Normalize(camera.Target - camera.Position)), true); 
            xyGrid.Update();
            xzGrid.Update();
           
            
            camera.Viewport = GraphicsDevice.Viewport;
            camera.UpdateCamera(gt);
            
            drawInfo.Camera = camera;
            ToolHandler.ActiveTool.HandleInput(gt);
            ToolHandler.ActiveTool.Update(gt);
            // Picks up tool switches made inside a tool during HandleInput or Update. This path
            // raises ToolChanged directly rather than through OnToolChanged.
            if (ToolHandler.ActiveTool.Name != toolName)
            {
                if (ToolChanged != null)
                    ToolChanged(this, new ToolChangeEventArgs(toolName, ToolHandler.ActiveTool.Name));
                toolName = ToolHandler.ActiveTool.Name;
            }
            
            // Plus and minus resize the xy grid and Page Up and Page Down resize the xz grid. F1
            // and F2 toggle the grids and report it, and Home recentres the camera with a height
            // that depends on its mode.
            if (ScreenSystem.InputState.KeyPressed(Microsoft.Xna.Framework.Input.Keys.Add))
                xyGrid.ResizeLarger();

            if (ScreenSystem.InputState.KeyPressed(Microsoft.Xna.Framework.Input.Keys.Subtract))
                xyGrid.ResizeSmaller();

            if (ScreenSystem.InputState.KeyPressed(Microsoft.Xna.Framework.Input.Keys.PageUp))
                xzGrid.ResizeLarger();

            if (ScreenSystem.InputState.KeyPressed(Microsoft.Xna.Framework.Input.Keys.PageDown))
                xzGrid.ResizeSmaller();

            if (ScreenSystem.InputState.KeyPressed(Microsoft.Xna.Framework.Input.Keys.F1))
            {
                xyGrid.Visible = !xyGrid.Visible;
                if (GridVisibilityChanged != null)
                    GridVisibilityChanged(this, new GridVisibilityChangedEventArgs("xy", xyGrid.Visible));
            }
           
            if (ScreenSystem.InputState.KeyPressed(Microsoft.Xna.Framework.Input.Keys.F2))
            {
                xzGrid.Visible = !xzGrid.Visible;
                if (GridVisibilityChanged != null)
                    GridVisibilityChanged(this, new GridVisibilityChangedEventArgs("xz", xzGrid.Visible));
            }

            if (ScreenSystem.InputState.KeyPressed(Microsoft.Xna.Framework.Input.Keys.Home))
            {
                camera.Target = Vector3.Zero;
                if (camera.Mode == GameEngine.Cameras.CameraMode.Tactical)
                    camera.Position = new Vector3(0, 1250, 1250);
                else
                    camera.Position = new Vector3(0, 250, 0);
            }
        }

        private void EditorControl_MouseEnter(object sender, EventArgs e)
        {
           // The system pointer is hidden while over the control because Draw renders its own
           // cursor sprite. Taking focus here is what lets UpdateLoop feed this control keyboard
           // input.
           System.Windows.Forms.Cursor.Hide();
            Focus();
            
        }

        private void EditorControl_MouseLeave(object sender, EventArgs e)
        {
            System.Windows.Forms.Cursor.Show();
        }

        public void EditorControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Stores the position in client pixels for the cursor helper and its 2D drawing.
            GameEngine.Helpers.Cursor.Position = new Vector2(e.X, e.Y);
        }

        protected override void Dispose(bool disposing)
        {
            controls.Remove(this);
            if (disposing && graphicsDeviceService != null)
            {
                // A new delegate instance still unsubscribes, because delegate equality compares
                // the target and method.
                graphicsDeviceService.DeviceReset -= new EventHandler(graphicsDeviceService_DeviceReset);
                Util.NullDispose(ref renderer);
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Meant to run while the application is idle; it keeps looping until a window message
        /// arrives, so the UI still gets to process input.
        /// </summary>
        public static void UpdateLoop(object sender, EventArgs e)
        {
            // Application is idle, Update Everything and Draw all GraphicsDeviceControl
            while (AppStillIdle)
            {
                XNAUtil.UpdateTimer();

                if (controls.Any(x => x.Focused))
                {
                    // Input state advances only while a registered control has focus; otherwise it
                    // is reset, so keys pressed elsewhere don't reach the tools.
                    ScreenSystem.InputState.Update();
                    ScreenSystem.InputState.ScrollMovement = scroll;
                }
                else
                {
                    ScreenSystem.InputState.Reset();

                }

                scroll = 0f;

                // Sleeps 20 ms per pass while the main form lacks focus, which throttles the loop.
                if (!Form.Focused)
                    System.Threading.Thread.Sleep(20);

                // Real time and game time get the same totals and the same elapsed span.
                GameTime gt = new GameTime(DateTime.Now - start, new TimeSpan(XNAUtil.ElapsedTickCount),
                    DateTime.Now - start, new TimeSpan(XNAUtil.ElapsedTickCount));
                foreach (var control in controls)
                    
                    if (control.GraphicsDevice != null && control.Active)
                    {
            
                        control.Update(gt);
            
                        // A non-null string from BeginDraw means the device can't draw now; that
                        // control's frame is skipped, but it was still updated.
                        string error = control.BeginDraw();

                        if (error == null)

                        {
                            control.GraphicsDevice.Clear(Color.Black);
                            control.Draw(gt);

                            // Presents the back buffer's region the size of the control's client
                            // area into this control's window.
                            Rectangle r = new Rectangle(0, 0, control.ClientSize.Width, control.ClientSize.Height);
                            

                            try
                            {
                                control.GraphicsDevice.Present(r, null, control.Handle);
                            }
                            catch (DeviceLostException)
                            {
                            }
                        }
                    }
            }
        }


        static bool AppStillIdle
        {
            get
            {
                PeekMsg msg;
                return !PeekMessage(out msg, IntPtr.Zero, 0, 0, 0);
            }
        }

       
       
    }
}
