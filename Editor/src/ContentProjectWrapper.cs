/*
 * Loads an MSBuild content project through the BuildEngine API and exposes its "Compile" items as
 * a list of ContentItemWrapper objects. The constructor calls ReloadProject, which drops any
 * earlier engine, creates a fresh engine and project, and refills and sorts the list. AddItem and
 * RemoveItem change the in-memory project and the list together. Save writes the project back to
 * the path it was read from.
 */
using System;
using System.Collections.Generic;

namespace Editor
{
    public class ContentProjectWrapper
    {
        #region Fields

        /// <summary>
        /// Path given to the constructor; every load and save uses it, and Directory is derived
        /// from it.
        /// </summary>
        string contentProjectFile;
        Microsoft.Build.BuildEngine.Project project;
        Microsoft.Build.BuildEngine.Engine engine;
        /// <summary>
        /// Holds only "Compile" items. It is sorted only on load, so items added later by AddItem
        /// are appended at the end unsorted.
        /// </summary>
        List<ContentItemWrapper> items = new List<ContentItemWrapper>();
        #endregion

        #region Properties
        public string File
        {
            get { return contentProjectFile; }
        }

        public string Directory
        {
            // For example "Content/Game.contentproj" gives "Content".
            get { return System.IO.Path.GetDirectoryName(contentProjectFile); }
        }

        public Microsoft.Build.BuildEngine.Engine Engine
        {
            get { return engine; }
        }

        public List<ContentItemWrapper> Items
        {
            get { return items; }
        }

        public string OutputPath
        {
            // Read again on every call, so property references in the project file are resolved by
            // the engine's evaluation.
            get { return project.GetEvaluatedProperty("OutputPath"); }
        }
        #endregion

        #region Init


        public ContentProjectWrapper(string contentProjectFile)
        {
            this.contentProjectFile = contentProjectFile;
            // Loading happens at once, so Items and OutputPath are usable as soon as construction
            // returns.
            ReloadProject();
        }

        /// <summary>
        /// Finalizer that unloads whatever projects the engine still holds.
        /// </summary>
        ~ContentProjectWrapper()
        {
            if (engine != null)
            {
                engine.UnloadAllProjects();
                engine = null;
            }
        }

        public void ReloadProject()
        {
            LoadProject(contentProjectFile);
        }

        /// <summary>
        /// Replaces both the engine and the project, so wrappers from an earlier load still point
        /// at items of the old project.
        /// </summary>
        private void LoadProject(string file)
        {
            // Shutdown the existing build engine.
            if (engine != null)
            {
                engine.UnloadAllProjects();
                engine = null;
            }


            // Create the build engine.
            engine = new Microsoft.Build.BuildEngine.Engine();
            // Sets the MSBuild tools version used for projects loaded by this engine.
            engine.DefaultToolsVersion = "3.5";


            // Instantiate a new project.
            project = new Microsoft.Build.BuildEngine.Project(engine);

            // Load the project.
            project.Load(file);


            // Clear out the items ready to repopulate.
            items.Clear();

            
            // Iterate through item groups and items, adding them to the list.
            foreach (Microsoft.Build.BuildEngine.BuildItemGroup itemGroup in project.ItemGroups)
            {
                foreach (Microsoft.Build.BuildEngine.BuildItem item in itemGroup)
                {
                    // Items of any other type stay in the project but get no wrapper.
                    if (item.Name == "Compile")
                    {
                        ContentItemWrapper contentItem = new ContentItemWrapper(item, this);
                        items.Add(contentItem);
                    }
                }
            }

            // Uses the default comparer, so the order comes from ContentItemWrapper's own
            // comparison.
            items.Sort();
        }

        /// <summary>
        /// Adds a "Compile" item whose include is itemPath, tags it with "Name" metadata and sets
        /// importer and processor through the wrapper. Nothing reaches disk until Save is called.
        /// </summary>
        public ContentItemWrapper AddItem(string itemName, string itemPath, string importer, string processor)
        {
            Microsoft.Build.BuildEngine.BuildItem buildItem =
                // root path is relative to the xnb file output directory
            project.AddNewItem("Compile", itemPath);
            buildItem.SetMetadata("Name", itemName);
            // store in list
            ContentItemWrapper contentItem = new ContentItemWrapper(buildItem, this);
            contentItem.Processor = processor;
            contentItem.Importer = importer;

            items.Add(contentItem);

            return contentItem;

        }

        /// <summary>
        /// Removes the item from the MSBuild project through its wrapped item and then drops the
        /// wrapper from the list.
        /// </summary>
        public void RemoveItem(ContentItemWrapper item)
        {
            project.RemoveItem(item.WrappedItem);
            items.Remove(item);
        }

        #endregion

        #region Operations

        public void Save()
        {
            project.Save(contentProjectFile);
        }
        #endregion
    }
}
