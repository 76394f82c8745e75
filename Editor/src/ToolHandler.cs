/*
 * Owns the editor's tools and the selection they work on. The tools are kept in the order of the
 * number-key shortcuts (1 = selection, 2 = move, 3 = rotate, 4 = scale, 5 = polygon,
 * 6 = polygon modifier), one of them is active, and switching ends the old tool and starts the
 * new one.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameEngine;
using GameEngine.Cameras;
using Editor.Tools;

namespace Editor
{
    public class ToolHandler
    {
        List<Tool> tools = new List<Tool>();
        SelectionHandler selection = new SelectionHandler();
        Tool activeTool;

        public SelectionHandler Selection
        {
            get { return selection; }
        }

        public Tool ActiveTool
        {
            get { return activeTool; }
        }

        public ToolHandler(OrthoOrbitCamera camera)
        {
            // The selection exists before the tools, which keep a reference to it.
            tools.Add(new SelectionTool(camera, this));
            tools.Add(new MoveTool(camera, this));
            tools.Add(new RotateTool(camera, this));
            tools.Add(new ScaleTool(camera, this));
            tools.Add(new PolygonTool(camera, this));
            tools.Add(new PolyModifierTool(camera, this));

            activeTool = tools[0];
        }

        /// <summary>
        /// Makes the tool with this name active; an unknown name changes nothing.
        /// </summary>
        public void SelectTool(string name)
        {
            for (int i = 0; i < tools.Count; i++)
            {
                if (tools[i].Name == name)
                {
                    SelectTool(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Makes the tool at this shortcut position active; an index without a tool, or the tool
        /// that is already active, changes nothing.
        /// </summary>
        public void SelectTool(int index)
        {
            if (index < 0 || index >= tools.Count || tools[index] == activeTool)
                return;

            activeTool.ToolEnd();
            activeTool = tools[index];
            activeTool.ToolStart();
        }

        public T GetTool<T>() where T : Tool
        {
            foreach (Tool tool in tools)
            {
                if (tool is T)
                    return (T)tool;
            }
            return null;
        }

        public void LoadContent(ContentManager content)
        {
            foreach (Tool tool in tools)
                tool.LoadContent(content);
        }

        public void Draw2D(SpriteBatch spriteBatch, DrawInfo drawInfo)
        {
            activeTool.Draw2D(spriteBatch, drawInfo);
        }

        /// <summary>
        /// Lets the selection tool take over a click that the active tool does not use: the
        /// selection tool becomes active, handles the input of the same frame (so it sees the
        /// press), and goes back to the calling tool when the selection ends.
        /// </summary>
        public void SwitchTemporarilyToSelection(GameTime gameTime)
        {
            SelectionTool selectionTool = GetTool<SelectionTool>();
            string returnTool = activeTool.Name;

            SelectTool(tools.IndexOf(selectionTool));
            selectionTool.ReturnTool = returnTool;
            selectionTool.HandleInput(gameTime);
        }
    }
}
