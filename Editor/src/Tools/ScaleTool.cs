/*
 * Scales the selected 3D nodes while the user drags the mouse vertically after pressing on the
 * selection. Holding X, Y or C, or Z limits which axes scale; with none held, all three do. On
 * press the tool records each node's scale, world position and offset from the selection center,
 * and each frame recomputes from those originals with a factor of 1 plus the vertical travel times
 * ScaleSpeed on the chosen axes, so scaling does not compound between frames. With several nodes
 * their positions also spread from or gather toward the center and the selection extent is scaled
 * to match; release ends the drag.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameEngine;
using GameEngine.Helpers;
using GameEngine.Cameras;
using GameEngine.Xml;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.ScreenSystem;

namespace Editor.Tools
{
    public class ScaleTool : Tool
    {
        /// <summary>
        /// True from a press on the selection until the left button is released.
        /// </summary>
        private bool working;
        /// <summary>
        /// Cursor position at the press; the vertical distance from it drives the scale factor.
        /// </summary>
        private Vector2 startingPoint;
        private Vector3 originalSelectionExtent;
        private Vector3 scaleAxes;

        /// <summary>
        /// Factor change per unit of upward cursor travel; at 0.001, moving 200 up gives a factor
        /// of 1.2.
        /// </summary>
        public float ScaleSpeed = 0.001f;

        /// <summary>
        /// Per-node values captured at press, index-aligned with selection, so every frame scales
        /// from the same starting point.
        /// </summary>
        private List<Vector3> originalScales = new List<Vector3>();
        private List<Vector3> originalOffsets = new List<Vector3>();
        private List<Vector3> originalPositions = new List<Vector3>();

        private SpriteFont screenFont;

        bool scaleX;
        bool scaleY;
        bool scaleZ;

        private ObjectNode[] selection;

        public ScaleTool(OrthoOrbitCamera camera, ToolHandler handler)
            : base(camera, handler)
        {
            Name = "ScaleTool";
            working = false;
        }

        public override void LoadContent(ContentManager content)
        {
            screenFont = content.Load<SpriteFont>("Fonts/Arial");
        }

        public override void Update(GameTime gameTime)
        {
        }

        public override void Draw(DrawInfo drawInfo)
        {
        }

        public override void Draw2D(SpriteBatch spriteBatch, DrawInfo drawInfo)
        {
            string axesText = "";
            if (scaleX) axesText += "X";
            if (scaleY) axesText += "Y";
            if (scaleZ) axesText += "Z";
            spriteBatch.DrawString(screenFont,
                "Scaling along: " + axesText, new Vector2(30, 30), Color.White);
        }

        public override void ToolStart()
        {
        }

        public override void ToolEnd()
        {
        }

        public override void HandleInput(GameTime gameTime)
        {
            EnableControls(enabledControls);

            // Axis keys are read every frame, even mid-drag; because each frame starts from the
            // original scales, letting go of an axis key puts that axis back to its original
            // scale.
            scaleX = InputState.IsKeyDown(Keys.X);
            scaleY = InputState.IsKeyDown(Keys.Y) || InputState.IsKeyDown(Keys.C);
            scaleZ = InputState.IsKeyDown(Keys.Z);
            

            // With no axis key held, scaling is uniform.
            if(!scaleX && !scaleY && !scaleZ)
            {
                scaleX = scaleY = scaleZ = true;
            }           
           
            if (toolHandler.Selection.Count > 0)
            {
                if (!working)
                {
                    if (InputState.MousePressed(MouseButton.Left))
                    {
                        if(toolHandler.Selection.Intersects(camera.GetPickingRay(Cursor.Position)))
                        {
                            working = true;
                            startingPoint = Cursor.Position;

                            selection = toolHandler.Selection.Get3DSelection();
                            originalSelectionExtent = toolHandler.Selection.SelectionExtent;

                            originalScales.Clear();
                            originalOffsets.Clear();
                            originalPositions.Clear();

                            for (int i = 0; i < selection.Length; i++)
                            {
                                originalScales.Add(selection[i].Scale);
                                originalPositions.Add(selection[i].WorldPosition);
                                originalOffsets.Add(selection[i].WorldPosition - toolHandler.Selection.SelectionCenter);
                            }
                        }
                        else
                        {
                            toolHandler.SwitchTemporarilyToSelection(gameTime);
                        }                        
                    }                    
                }
                else
                {                   
                    if (InputState.MouseReleased(MouseButton.Left))
                    {
                        working = false;
                    }
                    else
                    {
                        // Screen Y grows downward, so dragging up gives a positive dy and
                        // enlarges, and dragging down shrinks.
                        float dy = startingPoint.Y - Cursor.Position.Y;

                        scaleAxes.X = scaleX ? 1 : 0;
                        scaleAxes.Y = scaleY ? 1 : 0;
                        scaleAxes.Z = scaleZ ? 1 : 0;

                        // Enabled axes get 1 + dy * ScaleSpeed and disabled ones stay at 1.
                        // Example: dy 100 with only X held gives (1.1, 1, 1).
                        Vector3 scaleDelta = (scaleAxes * dy * ScaleSpeed) + Vector3.One;

                        // A single node scales in place; its position is left alone.
                        if (selection.Length == 1)
                        {
                            selection[0].Scale = originalScales[0] * scaleDelta;
                        }
                        else
                        {
                            for (int i = 0; i < selection.Length; i++)
                            {
                                selection[i].Scale = originalScales[i] * scaleDelta;
                                // Adding the scaled offset and subtracting the original one moves
                                // the node by offset times (factor - 1). Example: offset (2,0,0)
                                // with factor 1.5 moves it by (1,0,0), away from the center.
                                selection[i].Position = originalPositions[i] + (originalOffsets[i] * scaleDelta) - originalOffsets[i];
                            }
                            // The extent is scaled by the same factor so the selection bounds keep
                            // up with the spread nodes.
                            toolHandler.Selection.SelectionExtent = originalSelectionExtent * scaleDelta;
                        }
                    }
                }
            }
            else
            {
                // With nothing selected, a left press hands control to the selection tool.
                if (InputState.MousePressed(MouseButton.Left))
                {
                    toolHandler.SwitchTemporarilyToSelection(gameTime);
                }
            }
        }
    }
}
