/*
 * Loads a copy of a fixture content project from a fresh temporary folder and checks the compile
 * items it reads, their metadata and their derived paths. It also checks that added and removed
 * items survive Save while ReloadProject rereads the file. The constructor builds the folder with
 * an empty image file and Dispose removes it, once per test, since xUnit creates a new instance
 * for each test.
 */
using System;
using System.IO;
using Editor;
using Xunit;

namespace Tests.EditorParts
{
    public sealed class ContentProjectWrapperTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps tests from sharing or clashing over the folder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "contentproj-" + Guid.NewGuid().ToString("N"));
        readonly string file;

        public ContentProjectWrapperTests()
        {
            Directory.CreateDirectory(Path.Combine(dir, Path.Combine("Images", "Sub")));
            file = Path.Combine(dir, "Content.contentproj");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.Combine("Data", Path.Combine("EditorParts", "Content.contentproj"))), file);
            // The image file is empty because it only needs to exist for the FullPath check.
            File.WriteAllText(Path.Combine(dir, Path.Combine("Images", Path.Combine("Sub", "a.png"))), "");
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        static string Describe(ContentItemWrapper item)
        {
            // Each item is flattened to Include, Name, Importer, Processor and AssetPath so that a
            // whole list can be compared in one assertion.
            return item.Include + "|" + item.Name + "|" + item.Importer + "|" + item.Processor + "|" + item.AssetPath;
        }

        [Fact]
        public void LoadsCompileItemsDeepestFirstWithTheirMetadataAndPaths()
        {
            ContentProjectWrapper project = new ContentProjectWrapper(file);

            // OutputPath and AssetPath use the platform separator, while Include keeps the
            // backslashes of the project file.
            Assert.Equal(Path.Combine("bin", Path.Combine("x86", "Debug")), project.OutputPath);
            Assert.Equal(dir, project.Directory);
            // Items come deepest first: Images\Sub\a.png has three parts, Images\b.png two and
            // Top.fx one. AssetPath is Include without its extension.
            Assert.Equal(new[]
            {
                @"Images\Sub\a.png|a|TextureImporter|TextureProcessor|" + Path.Combine("Images", Path.Combine("Sub", "a")),
                @"Images\b.png|b|TextureImporter|TextureProcessor|" + Path.Combine("Images", "b"),
                "Top.fx|Top|EffectImporter|EffectProcessor|Top",
            }, project.Items.ConvertAll(Describe).ToArray());
            Assert.True(project.Items[0].FullPath.StartsWith(dir));
            Assert.True(File.Exists(project.Items[0].FullPath), project.Items[0].FullPath);
            Assert.Same(project, project.Items[0].Project);
        }

        [Fact]
        public void AddAndRemoveAreSavedAndReloadReadsTheFileAfresh()
        {
            ContentProjectWrapper project = new ContentProjectWrapper(file);
            ContentItemWrapper added = project.AddItem("c", @"Images\Sub\Deep\c.png", "TextureImporter", "TextureProcessor");
            project.RemoveItem(project.Items.Find(delegate(ContentItemWrapper i) { return i.Name == "b"; }));
            // Adding c and removing b brings the count back to 3, and on reload c, with four path
            // parts, sorts ahead of a.
            Assert.Equal(3, project.Items.Count);
            Assert.Contains(added, project.Items);
            project.Save();

            ContentProjectWrapper saved = new ContentProjectWrapper(file);
            Assert.Equal(new[]
            {
                @"Images\Sub\Deep\c.png|c|TextureImporter|TextureProcessor|" + Path.Combine("Images", Path.Combine("Sub", Path.Combine("Deep", "c"))),
                @"Images\Sub\a.png|a|TextureImporter|TextureProcessor|" + Path.Combine("Images", Path.Combine("Sub", "a")),
                "Top.fx|Top|EffectImporter|EffectProcessor|Top",
            }, saved.Items.ConvertAll(Describe).ToArray());

            // Changed on disk behind the project's back, then an unsaved item: reloading shows the file's state only.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<Name>Top</Name>", "<Name>Renamed</Name>"));
            saved.AddItem("d", "d.png", "TextureImporter", "TextureProcessor");
            saved.ReloadProject();
            // Only the on-disk rename shows: the unsaved d is gone and Top is now Renamed.
            Assert.Equal(new[] { "c", "a", "Renamed" }, saved.Items.ConvertAll(delegate(ContentItemWrapper i) { return i.Name; }).ToArray());
        }
    }
}
