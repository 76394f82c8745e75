/*
 * Checks FileUtil's path helpers: splitting on either slash, ordering paths by depth and then by
 * name, and making a path relative to a folder.
 */
using System;
using System.IO;
using Editor;
using Xunit;

namespace Tests.EditorParts
{
    public class FileUtilTests
    {
        [Fact]
        public void SplitsComparesAndMakesPathsRelative()
        {
            Assert.Equal(new[] { "Images", "Sub", "a.png" }, FileUtil.SplitPath(@"Images\Sub\a.png"));
            Assert.Equal(new[] { "Images", "Sub", "a.png" }, FileUtil.SplitPath("Images/Sub/a.png"));
            Assert.Equal(new[] { "a.png" }, FileUtil.SplitPath("a.png"));

            // More parts sort first, then by name.
            Assert.Equal(-1, FileUtil.CompareFiles(@"Images\Sub\a.png", @"Images\b.png"));
            Assert.Equal(1, FileUtil.CompareFiles(@"Images\b.png", @"Images\Sub\a.png"));
            Assert.Equal(-1, FileUtil.CompareFiles(@"Images\a.png", @"Images\b.png"));
            Assert.Equal(0, FileUtil.CompareFiles(@"Images\a.png", @"Images\a.png"));

            string folder = Path.Combine(Path.GetTempPath(), "Content");
            string inside = Path.Combine("Images", Path.Combine("Sub", "a.png"));
            Assert.Equal(inside, FileUtil.GetRelative(folder, Path.Combine(folder, inside)));
            // A trailing separator on the folder still matches.
            Assert.Equal(inside, FileUtil.GetRelative(folder + Path.DirectorySeparatorChar, Path.Combine(folder, inside)));
            // The folder prefix is matched without regard to case.
            Assert.Equal(inside, FileUtil.GetRelative(folder.ToUpperInvariant(), Path.Combine(folder, inside)));
            string outside = Path.Combine(Path.GetTempPath(), Path.Combine("Other", "b.png"));
            // A path outside the folder comes back whole and unchanged.
            Assert.Equal(outside, FileUtil.GetRelative(folder, outside));
            string sibling = Path.Combine(Path.GetTempPath(), Path.Combine("ContentOld", "b.png"));
            // ContentOld begins with the same letters as Content but is another folder, so only
            // whole folder names match and this path also stays unchanged.
            Assert.Equal(sibling, FileUtil.GetRelative(folder, sibling));
        }
    }
}
