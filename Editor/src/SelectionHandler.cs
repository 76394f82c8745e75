/*
 * Keeps the editor's current selection in three lists, one for each SelectionMode: scene objects,
 * physics polygons and single polygon vertices. Callers wrap a round of edits in BeginSelection,
 * which clears all three lists, then Add/Remove calls, then EndSelection, which drops nested
 * objects and copies the result into the Old* snapshot lists; for objects it also raises
 * SelectionChanged. Every change sets a dirty flag, and reading SelectionCenter or SelectionExtent
 * then rebuilds the bounding box of the active mode's items through Recalculate. Intersects tests
 * a picking ray against that box, or against the box of a lone selected object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameEngine.Xml;
using Editor.Data;
using Microsoft.Xna.Framework;
using GameEngine.Helpers;

namespace Editor
{
    public delegate void SelectionChangedHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionHandler
    {
        public event SelectionChangedHandler SelectionChanged;

        /// <summary>
        /// Live selections, one list per mode. Only the list that matches selectionMode is counted,
        /// boxed or hit-tested, but ClearSelection empties all three.
        /// </summary>
        List<ObjectNode> selected3D = new List<ObjectNode>();
        List<PhysicsPolygon> selected2D = new List<PhysicsPolygon>();
        List<SelectionPoint> selectedPoints = new List<SelectionPoint>();
        /// <summary>
        /// Snapshots taken at the last EndSelection. A new list is assigned each time, so a
        /// reference read earlier keeps the older contents. SelectionTool rebuilds the live lists
        /// from these on every frame of a Ctrl drag.
        /// </summary>
        List<SceneNode> oldSelectedNodes = new List<SceneNode>();
        List<SelectionPoint> oldSelectedPoints = new List<SelectionPoint>();
        
        Vector3 selectionCenter = Vector3.Zero;
        Vector3 selectionExtent = Vector3.Zero;
        OrientedBoundingBox selectionOBB = new OrientedBoundingBox();
        /// <summary>
        /// Unlike center and extent, this is not refreshed on read. It is only up to date after
        /// SelectionCenter or SelectionExtent has triggered Recalculate, or after Recalculate has
        /// been called directly.
        /// </summary>
        Quaternion selectionRotation;
        SelectionMode selectionMode = SelectionMode.Select3D;

        /// <summary>
        /// Set by every add, remove and clear, and reset at the end of Recalculate.
        /// </summary>
        bool dirtied = false;
        
        public void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (SelectionChanged != null)
                SelectionChanged(this, e);
        }

        public List<SceneNode> OldSelectedNodes
        {
            get { return oldSelectedNodes; }
        }

        public List<SelectionPoint> OldSelectedPoints
        {
            get { return oldSelectedPoints; }
        }
        
        bool Dirtied
        {
            get { return dirtied; }
            set { dirtied = value; }
        }
        
        /// <summary>
        /// The getter runs Recalculate first when the selection has changed. The setter writes the
        /// field without clearing the dirty flag, so a later read can overwrite the stored value.
        /// </summary>
        public Vector3 SelectionCenter
        {
            get 
            {
                if (Dirtied)
                    Recalculate();
                return selectionCenter; 
            }
            set { selectionCenter = value; }
        }

        public Vector3 SelectionExtent
        {
            get 
            {
                if (Dirtied)
                    Recalculate();
                return selectionExtent; 
            }
            set { selectionExtent = value; }
        }

        public Quaternion SelectionRotation
        {
            get { return selectionRotation; }
            set { selectionRotation = value; }
        }

        public SelectionMode SelectionMode
        {
            get { return selectionMode; }
            set { selectionMode = value; }
        }

        /// <summary>
        /// Reports only the list for the current mode, so after a mode switch the other lists may
        /// still hold items while this returns 0.
        /// </summary>
        public int Count
        {
            get
            {
                switch (selectionMode)
                {
                    case SelectionMode.Select2D:
                        return selected2D.Count;
                    case SelectionMode.Select3D:
                        return selected3D.Count;
                    case SelectionMode.SelectPoints:
                        return selectedPoints.Count;
                }
                return 0;
            }
        }

        public void BeginSelection()
        {
            ClearSelection();
        }

        /// <summary>
        /// Walks up the Parent chain while each parent is an ObjectNode. It stops with false at the
        /// first parent that is null or of another type, even if nodes further up are selected.
        /// </summary>
        public bool HasAncestorInSelection(ObjectNode node)
        {
            ObjectNode parent = node.Parent as ObjectNode;

            if (parent != null)
            {
                if (selected3D.Contains(parent))
                    return true;
                return HasAncestorInSelection(parent);
            }
            return false;
        }
        
        /// <summary>
        /// Commits the selection built since BeginSelection. For objects, any node with a selected
        /// ancestor is dropped first, so only the topmost selected node of each branch stays. The
        /// remaining items are then copied into a new snapshot list.
        /// </summary>
        public void EndSelection()
        {
            switch (selectionMode)
            {
                case SelectionMode.Select2D:
                    throw new Exception("PhysicsPolygon not handled in selection");

                case SelectionMode.Select3D:
                    // Iterates backwards because RemoveFromSelection shifts later items down. A
                    // forward loop would skip the item after each removal.
                    for (int i = selected3D.Count - 1; i >= 0; i--)
                    {
                        if (HasAncestorInSelection(selected3D[i]))
                            RemoveFromSelection(selected3D[i]);
                    }
                    break;
            }

            switch (selectionMode)
            {
                case SelectionMode.SelectPoints:
                    {
                        // Points are snapshotted into OldSelectedPoints, but no SelectionChanged
                        // event is raised for this mode.
                        List<SelectionPoint> pointSelection = new List<SelectionPoint>();

                        foreach (SelectionPoint selectedPoint in selectedPoints)
                            pointSelection.Add(selectedPoint);

                        if (oldSelectedPoints != pointSelection)
                        {
                            oldSelectedPoints = pointSelection;
                        }
                        break;
                    }
                case SelectionMode.Select2D:
                    {
                        throw new Exception("PhysicsPolygon cannot be cast to SceneNode...");
                    }
                case SelectionMode.Select3D:
                default:
                    {
                        // The event receives the new snapshot list, which also becomes
                        // OldSelectedNodes.
                        List<SceneNode> selectedNodes = new List<SceneNode>();
                        foreach (ObjectNode node in selected3D)
                            selectedNodes.Add(node);

                        if (oldSelectedNodes != selectedNodes)
                        {
                            OnSelectionChanged(new SelectionChangedEventArgs(selectedNodes));
                            oldSelectedNodes = selectedNodes;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// No duplicate check is made, so adding the same node twice stores it twice, and one
        /// RemoveFromSelection call removes only one copy.
        /// </summary>
        public void AddToSelection(ObjectNode gameObj)
        {
            selected3D.Add(gameObj);
            Dirtied = true;
        }
        public void AddToSelection(PhysicsPolygon polyObj)
        {
            selected2D.Add(polyObj);
            Dirtied = true;
        }

        public void AddToSelection(PolygonNode polyObj, int index)
        {
            selectedPoints.Add(new SelectionPoint(polyObj, index));
            Dirtied = true;
        }

        public bool Contains(ObjectNode gameObj)
        {
            return selected3D.Contains(gameObj);
        }
        public bool Contains(PhysicsPolygon polyObj)
        {
            return selected2D.Contains(polyObj);
        }
        /// <summary>
        /// Compares with SelectionPoint.Equals(SelectionPoint), which matches on container and
        /// index. List.Contains would only compare references, because that class does not override
        /// object.Equals.
        /// </summary>
        public bool Contains(PolygonNode polyObj, int index)
        { 
            SelectionPoint point = new SelectionPoint(polyObj, index);
            for (int i = 0; i < selectedPoints.Count; i++)
            {
                if (point.Equals(selectedPoints[i]))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the dirty flag even when the node was not in the list.
        /// </summary>
        public void RemoveFromSelection(ObjectNode gameObj)
        {
            selected3D.Remove(gameObj);
            Dirtied = true;
        }
        public void RemoveFromSelection(PhysicsPolygon polyObj)
        {
            selected2D.Remove(polyObj);
            Dirtied = true;
        }
        /// <summary>
        /// Removes only the first matching entry. Unlike the other overloads, it leaves the dirty
        /// flag alone when nothing matches.
        /// </summary>
        public void RemoveFromSelection(PolygonNode polyObj, int index)
        { 
            SelectionPoint point = new SelectionPoint(polyObj, index);
            for (int i = 0; i < selectedPoints.Count; i++)
            {
                if (point.Equals(selectedPoints[i]))
                {
                    selectedPoints.RemoveAt(i);
                    Dirtied = true;
                    return;
                }
            }
        }

        public void ClearSelection()
        {
            selected2D.Clear();
            selected3D.Clear();
            selectedPoints.Clear();
            Dirtied = true;
        }

        public ObjectNode GetFirstSelected3D()
        {
            if (selected3D.Count > 0)
                return selected3D[0];

            return null;
        }
        public PhysicsPolygon GetFirstSelected2D()
        {
            if (selected2D.Count > 0)
                return selected2D[0];

            return null;
        }

        /// <summary>
        /// Each call returns a new array, so callers may change it without touching the selection.
        /// </summary>
        public ObjectNode[] Get3DSelection() { return selected3D.ToArray(); }
        public PhysicsPolygon[] Get2DSelection() { return selected2D.ToArray(); }
        public SelectionPoint[] GetPointSelection() { return selectedPoints.ToArray(); }

        /// <summary>
        /// Only object mode can report a hit; every other mode returns false. A single object is
        /// tested against its own oriented box, which keeps its rotation.
        /// </summary>
        public bool Intersects(Ray ray)
        {
            switch (selectionMode)
            {
                case SelectionMode.Select3D:
                    if (Count > 0)
                    {
                        if (Count == 1)
                        {
                            ObjectNode obj = selected3D[0];
                            if (obj != null)
                                return obj.OrientedBoundingBox.Intersects(ray);
                            else
                                return false;
                        }
                        else
                        {
                            // SelectionCenter is read first: its getter may run Recalculate, which
                            // refreshes selectionRotation before the next lines read it.
                            selectionOBB.Center = SelectionCenter;
                            selectionOBB.Extent = SelectionExtent;
                            selectionOBB.Rotation = Matrix.CreateFromQuaternion(selectionRotation);

                            return selectionOBB.Intersects(ray);
                        }
                    }
                    else
                        return false;
                case SelectionMode.Select2D:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Rebuilds center, extent and rotation for the current mode and clears the dirty flag. The
        /// Select2D mode leaves the previous values in place.
        /// </summary>
        public void Recalculate()
        {
            switch (selectionMode)
            {
                case SelectionMode.Select3D:
                    {
                        Vector3 min = Vector3.Zero;
                        Vector3 max = Vector3.Zero;
                        Vector3 extent = Vector3.Zero;

                        // The first non-null entry decides which case applies and, when there are
                        // several objects, seeds the min/max box.
                        ObjectNode firstObj = selected3D.FirstOrDefault(x => x != null);
                        if (selected3D.Count > 1 && firstObj != null)
                        {
                            // The box starts as the single point at the first object's
                            // translation, so the result always contains that point. Example:
                            // objects at x=0 and x=4, each with extent 1 on X, give min.X=-1 and
                            // max.X=5, so extent.X=3 and center.X=2.
                            min = firstObj.World.Translation;
                            max = min; // Start with first object as the base
                            for (int i = 0; i < selected3D.Count; i++)
                            {
                                ObjectNode obj = selected3D[i];
                                // Model nodes are bounded by their oriented box, using its center
                                // and its largest axis-aligned extent. Other nodes use their world
                                // translation and MaxAAExtent.
                                if (obj is ModelNode)
                                {
                                    extent = obj.OrientedBoundingBox.MaxAAExtent();
                                    max.X = Math.Max(obj.OrientedBoundingBox.Center.X + extent.X, max.X);
                                    max.Y = Math.Max(obj.OrientedBoundingBox.Center.Y + extent.Y, max.Y);
                                    max.Z = Math.Max(obj.OrientedBoundingBox.Center.Z + extent.Z, max.Z);
                                    min.X = Math.Min(obj.OrientedBoundingBox.Center.X - extent.X, min.X);
                                    min.Y = Math.Min(obj.OrientedBoundingBox.Center.Y - extent.Y, min.Y);
                                    min.Z = Math.Min(obj.OrientedBoundingBox.Center.Z - extent.Z, min.Z);
                                }
                                else
                                {
                                    extent = obj.MaxAAExtent();
                                    max.X = Math.Max(obj.World.Translation.X + extent.X, max.X);
                                    max.Y = Math.Max(obj.World.Translation.Y + extent.Y, max.Y);
                                    max.Z = Math.Max(obj.World.Translation.Z + extent.Z, max.Z);
                                    min.X = Math.Min(obj.World.Translation.X - extent.X, min.X);
                                    min.Y = Math.Min(obj.World.Translation.Y - extent.Y, min.Y);
                                    min.Z = Math.Min(obj.World.Translation.Z - extent.Z, min.Z);
                                }
                            }

                            // The combined box is axis-aligned, so the rotation is reset to
                            // identity.
                            selectionExtent = 0.5f * (max - min);
                            selectionCenter = min + selectionExtent;
                            selectionRotation = Quaternion.Identity;
                        }
                        else if (firstObj != null)
                        {
                            // A single model keeps its box's extent and rotation but is centered
                            // on WorldPosition rather than on the box center.
                            if (firstObj is ModelNode)
                            {
                                selectionExtent = firstObj.OrientedBoundingBox.Extent;
                                selectionCenter = firstObj.WorldPosition;
                                selectionRotation = Quaternion.CreateFromRotationMatrix(firstObj.OrientedBoundingBox.Rotation);
                            }
                            else
                            {
                                selectionExtent = firstObj.MaxAAExtent();
                                selectionCenter = firstObj.WorldPosition;
                                selectionRotation = Quaternion.Identity;
                            }
                        }
                        else
                        {
                            // With no usable object, a unit box at the origin is used.
                            selectionExtent = Vector3.One;
                            selectionCenter = Vector3.Zero;
                            selectionRotation = Quaternion.Identity;
                        }
                    }
                    break;

                // The center is the mean world position of the selected points. Example: points at
                // (0,0,0) and (2,0,4) give (1,0,2). With no points it stays at the origin. The
                // extent is always one.
                case SelectionMode.SelectPoints:
                    {
                            Vector3 center = Vector3.Zero;
                            if (selectedPoints.Count > 0)
                            {
                                for (int i = 0; i < selectedPoints.Count; i++)
                                {
                                    center += selectedPoints[i].WorldPosition;
                                }

                                center /= (float)(selectedPoints.Count);
                            }

                            SelectionCenter = center;
                            SelectionRotation = Quaternion.Identity;
                            SelectionExtent = Vector3.One;
                    }
                    break;

                case SelectionMode.Select2D:
                default:
                    break;
            }
            Dirtied = false;
        }
    }
}
