/*
 * Exposes one content build item of an MSBuild project as typed properties. Reads and writes go
 * straight to the item's Include and its Name, Importer and Processor metadata, and paths are
 * derived from the Include and the owning project's file. Sorting puts deeper paths first.
 */
using System;
using Microsoft.Build.BuildEngine;
using System.IO;

namespace Editor
{
    /// <summary>
    /// Helper class to access a BuildItem
    /// </summary>
    public class ContentItemWrapper : IComparable 
    {
        /// <summary>
        /// Only these two references are held; every property reads or writes the live build item,
        /// so no state is cached here.
        /// </summary>
        private BuildItem item;
        private ContentProjectWrapper project;
        public ContentProjectWrapper Project { get { return project; } }

        public BuildItem WrappedItem { get { return item;} }

        #region Item metadata

        public string Name
        {
            get
            {
                return item.GetMetadata("Name");
            }
            set
            {
                item.SetMetadata("Name", value);
            }
        }

        /// <summary>
        /// The relative asset path like "Images/image.png"
        /// </summary>
        public string AssetPath
        {
            get
            {
                // Joins the Include's folder with the Name metadata; Include "Images/photo.png"
                // with Name "photo" gives "Images\photo", with no extension.
                return Path.Combine(Path.GetDirectoryName(this.Include), this.Name);
            }
        }
        
        public string Include
        {
            get
            {
                return item.Include;
            }
            set
            {
                item.Include = value;
            }
        }

        public string FullPath
        {
            get
            {
                // The Include is relative to the folder that holds the project file, so it is
                // resolved against that folder.
                return Path.Combine(Path.GetDirectoryName(project.File), this.Include);
            }
        }

        public string Importer 
        {
            get
            {
                return item.GetMetadata("Importer");
            }
            set
            {
                item.SetMetadata("Importer", value);
            }
        }

        public string Processor 
        {
            get
            {
                return item.GetMetadata("Processor");
            }
            set
            {
                item.SetMetadata("Processor", value);
            }
        }
        #endregion

        public ContentItemWrapper(BuildItem item, ContentProjectWrapper project)
        {
            this.project = project;
            this.item = item;
        }
        
        /// <summary>
        /// Items are ordered first by how many parts FileUtil.SplitPath returns for their Include,
        /// then by the Include string itself.
        /// </summary>
        public int CompareTo(object obj)
        {
            ContentItemWrapper otherItem = obj as ContentItemWrapper;
            if (otherItem == null)
            {
                // Any object that is not a wrapper, including null, compares as equal.
                return 0;
            }
            int depthComparison = FileUtil.SplitPath(this.Include).Length.CompareTo(FileUtil.SplitPath(otherItem.Include).Length);
            if (depthComparison != 0)
            {
                // The sign is flipped so an item with more path parts sorts first; three parts
                // against one gives depthComparison 1 and a result of -1.
                return -depthComparison;
            }
            return this.Include.CompareTo(otherItem.Include);
        }
    }
}
