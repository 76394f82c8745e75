/*
 * The editor's main window: the 3D editor view, a property grid showing the selected nodes, and a
 * menu to open and save levels, choose a tool and show or resize the grids. The level lives in a
 * forest of node trees; the editor view follows the forest through its NodeAdded and NodeRemoved
 * events. Polygons drawn with the polygon tool become polygon nodes of the forest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using GameEngine;
using GameEngine.Xml;
using Editor;
using Editor.Tools;

namespace PhysicsEditor
{
    public class Form1 : Form
    {
        /// <summary>
        /// These texts go to editor.SetTool, and CheckTool ticks only the item whose text equals
        /// the name the editor reports. A text that differs from that name leaves no item ticked.
        /// </summary>
        static readonly string[] toolNames = { "SelectionTool", "MoveTool", "RotateTool", "ScaleTool", "PolygonTool", "PolygonModifierTool" };

        EditorControl editor;
        ForestHandler forest = new ForestHandler();
        PropertyGrid propertyGrid;
        ToolStripMenuItem toolsMenu;
        ToolStripMenuItem xyGridItem;
        ToolStripMenuItem xzGridItem;
        /// <summary>
        /// The last number used in a polygon node name. It only counts up, so this counter never
        /// hands out a number twice.
        /// </summary>
        int polygonCount = 0;

        public Form1()
        {
            Text = "Editor";
            ClientSize = new System.Drawing.Size(1024, 768);

            editor = new EditorControl();
            editor.Dock = DockStyle.Fill;
            EditorControl.Form = this;
            editor.forest = forest;
            // Subscribed before any level is opened, so every node the forest adds or removes
            // afterwards reaches the view.
            forest.NodeAdded += new ForestMapChange(editor.forest_NodeAdded);
            forest.NodeRemoved += new ForestMapChange(editor.forest_NodeRemoved);
            editor.GameContent = new ContentManager(editor.Services);
            editor.GameContent.RootDirectory = "Content";
            editor.Initialized += new EventHandler(editor_Initialized);
            editor.SelectionChanged += new SelectionChangedHandler(editor_SelectionChanged);
            editor.ToolChanged += new ToolChangedHandler(editor_ToolChanged);
            editor.GridVisibilityChanged += new GridVisibilityChangedHandler(editor_GridVisibilityChanged);

            propertyGrid = new PropertyGrid();
            propertyGrid.Dock = DockStyle.Right;
            propertyGrid.Width = 250;

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem fileMenu = new ToolStripMenuItem("File");
            fileMenu.DropDownItems.Add("Open...", null, (sender, e) => ShowOpenDialog());
            fileMenu.DropDownItems.Add("Save...", null, (sender, e) => ShowSaveDialog());

            toolsMenu = new ToolStripMenuItem("Tools");
            foreach (string name in toolNames)
            {
                // A copy made per iteration, so each item's lambda captures its own name.
                string toolName = name;
                toolsMenu.DropDownItems.Add(toolName, null, (sender, e) => editor.SetTool(toolName));
            }
            // Ticks the starting tool; later changes arrive through ToolChanged.
            CheckTool(editor.ToolName);

            ToolStripMenuItem viewMenu = new ToolStripMenuItem("View");
            xyGridItem = new ToolStripMenuItem("XY grid", null, (sender, e) => editor.ToggleGridVisibility("xy"));
            xzGridItem = new ToolStripMenuItem("XZ grid", null, (sender, e) => editor.ToggleGridVisibility("xz"));
            // Only the XZ item starts ticked. After that, both items follow the view's
            // GridVisibilityChanged event rather than their own clicks.
            xzGridItem.Checked = true;
            viewMenu.DropDownItems.Add(xyGridItem);
            viewMenu.DropDownItems.Add(xzGridItem);
            viewMenu.DropDownItems.Add("Grid larger", null, (sender, e) => ResizeGrids(EditorControl.GridChange.Larger));
            viewMenu.DropDownItems.Add("Grid smaller", null, (sender, e) => ResizeGrids(EditorControl.GridChange.Smaller));

            menu.Items.Add(fileMenu);
            menu.Items.Add(toolsMenu);
            menu.Items.Add(viewMenu);

            // Docking goes from the last control added to the first, so the view fills what the
            // menu and the property grid leave.
            Controls.Add(editor);
            Controls.Add(propertyGrid);
            Controls.Add(menu);
            MainMenuStrip = menu;
            // The view reads the mouse buttons while it has the focus, so the menu holds the focus
            // while it is in use.
            menu.MenuActivate += (sender, e) => menu.Focus();
            menu.MenuDeactivate += (sender, e) => editor.Focus();

            // Updates run whenever the application's message queue goes idle, through
            // EditorControl's static UpdateLoop.
            Application.Idle += new EventHandler(EditorControl.UpdateLoop);
        }

        /// <summary>
        /// Replaces the level in the editor with the one in this file.
        /// </summary>
        public void OpenLevel(string file)
        {
            // Roots is copied first, so the collection being enumerated is not modified as each
            // root is removed.
            foreach (SceneNode root in new List<SceneNode>(forest.Roots))
                forest.RemoveNode(root.Path);

            // Content is loaded for every node, breadth first, before the roots join the forest,
            // so the view receives only nodes whose content is ready.
            List<SceneNode> nodes = XmlTest.LoadTest(file);
            forest.TraverseBreadthFirst(LoadNodeContent, nodes);
            forest.AddRoots(nodes);
        }

        public void SaveLevel(string file)
        {
            // Writes the document built from every root to the file, replacing what was there.
            XmlHelper.CreateDocument(forest.Roots).Save(file);
        }

        private void ShowOpenDialog()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Level XML (*.xml)|*.xml|All files (*.*)|*.*";
            if (dialog.ShowDialog(this) == DialogResult.OK)
                OpenLevel(dialog.FileName);
        }

        private void ShowSaveDialog()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Level XML (*.xml)|*.xml|All files (*.*)|*.*";
            if (dialog.ShowDialog(this) == DialogResult.OK)
                SaveLevel(dialog.FileName);
        }

        /// <summary>
        /// Has the forest traversal's signature, so OpenLevel can pass it to TraverseBreadthFirst
        /// and polygon creation can call it directly. Only INodeLoadable nodes load anything, with
        /// the editor's content manager and device.
        /// </summary>
        private void LoadNodeContent(ForestHandler sender, string path, SceneNode node)
        {
            INodeLoadable loadable = node as INodeLoadable;
            if (loadable != null)
                loadable.LoadContent(editor.GameContent, editor.GraphicsDevice);
        }

        /// <summary>
        /// Both grids are always resized together, visible or not.
        /// </summary>
        private void ResizeGrids(EditorControl.GridChange change)
        {
            editor.GridResize("xy", change);
            editor.GridResize("xz", change);
        }

        private void CheckTool(string toolName)
        {
            // At most one item is ticked, because the menu texts are distinct.
            foreach (ToolStripMenuItem item in toolsMenu.DropDownItems)
                item.Checked = item.Text == toolName;
        }

        private void editor_Initialized(object sender, EventArgs e)
        {
            // The tools exist only once the editor has initialized.
            editor.ToolHandler.GetTool<PolygonTool>().PolygonCreated += new EventHandler<PolygonTool.PolygonEventArgs>(polygonTool_PolygonCreated);
        }

        private void polygonTool_PolygonCreated(object sender, PolygonTool.PolygonEventArgs e)
        {
            Vector2[] points = e.Polygon.Points;
            // Fewer than three points enclose no area, so such a polygon is dropped without a
            // node.
            if (points.Length < 3)
                return;

            // Counts up to the first free name. For example, with polygonCount 2 and a loaded
            // level that already holds Polygon3, the new node is named Polygon4.
            do
            {
                polygonCount++;
            } while (forest.Map.ContainsKey("Polygon" + polygonCount));

            // PolygonTool.SelectedType decides which node class is created under that name.
            PolygonNode node = NodeReflector.InstanciateNode(PolygonTool.SelectedType, "Polygon" + polygonCount) as PolygonNode;
            foreach (Vector2 point in points)
                node.AddPoint(node.Points.Count, point);

            // Loaded before AddRoot, as in OpenLevel, so the view gets a node with its content.
            LoadNodeContent(forest, node.Path, node);
            forest.AddRoot(node);
        }

        private void editor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Several selected nodes are shown at once; the property grid then edits the
            // properties they share.
            propertyGrid.SelectedObjects = e.SelectedNodes.ToArray();
        }

        private void editor_ToolChanged(object sender, ToolChangeEventArgs e)
        {
            CheckTool(e.NewTool);
        }

        private void editor_GridVisibilityChanged(object sender, GridVisibilityChangedEventArgs e)
        {
            // Any grid name other than "xy" updates the XZ item.
            if (e.WhichGrid == "xy")
                xyGridItem.Checked = e.NewValue;
            else
                xzGridItem.Checked = e.NewValue;
        }
    }
}
