/*
 * Passes the list of selected scene nodes to handlers of a selection-change event.
 */
using System;
using System.Collections.Generic;
using GameEngine.Xml;

namespace Editor
{
    public class SelectionChangedEventArgs : EventArgs
    {
        #region Private variables

        /// <summary>
        /// List of the selected nodes
        /// </summary>
        private List<SceneNode> selectedNodes;
        #endregion

        #region Properties

        /// <summary>
        /// Get the selected nodes
        /// </summary>
        public List<SceneNode> SelectedNodes
        {
            get { return selectedNodes; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Instantiate a new event argument
        /// </summary>
        /// <param name="selectedNodes">List of selected nodes</param>
        public SelectionChangedEventArgs(List<SceneNode> selectedNodes)
        {
            // Keeps a reference to the caller's list and makes no copy, so later changes to that
            // list show through SelectedNodes.
            this.selectedNodes = selectedNodes;
        }
        #endregion

    }
}
