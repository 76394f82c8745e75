/*
 * Event data for two editor notifications: a tool switch, carrying the old and new tool names, and
 * a grid visibility change, carrying the grid's name and its new shown state. Values are set in
 * the constructors and are read-only after that.
 */
using System;

namespace Editor
{
    public class ToolChangeEventArgs : EventArgs
    {
        private string oldValue;
        private string newValue;

        public string OldTool { get { return this.oldValue; } }
        public string NewTool { get { return this.newValue; } }

        public ToolChangeEventArgs(string oldValue, string newValue)
        {
            this.oldValue = oldValue;
            this.newValue = newValue;
        }
    }

    /// <summary>
    /// The grid is named by a string, and NewValue holds whether that grid is now shown.
    /// </summary>
    public class GridVisibilityChangedEventArgs : EventArgs
    {
        private string whichGrid;
        private Boolean newValue;

        public string WhichGrid { get { return this.whichGrid; } }
        public Boolean NewValue { get { return this.newValue; } }

        public GridVisibilityChangedEventArgs(string whichGrid, Boolean newValue)
        {
            this.whichGrid = whichGrid;
            this.newValue = newValue;
        }
    }
}
