/*
 * Path helpers: CompareFiles orders paths by depth, measured with SplitPath, and GetRelative turns
 * a file path into one relative to a directory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Editor
{
    public static class FileUtil
    {
        public static int CompareFiles(string a, string b)
        {
            // Deeper paths sort first. For "a/b/c.txt" (3 parts) against "d/e.txt" (2 parts), val
            // is 1 and the method returns -1. Paths of equal depth fall back to string comparison.
            int val = SplitPath(a).Length.CompareTo(SplitPath(b).Length);
            if (val != 0)
                return -val;
            return a.CompareTo(b);
        }

        public static string[] SplitPath(string path)
        {
            List<string> retval = new  List<string>();

            retval.Add(Path.GetFileName(path));
            // Walks up the parents and inserts each at the front, so "a/b/c.txt" gives [a, b,
            // c.txt]. A rooted path also gets an empty first entry for its root.
            string nextDir = Path.GetDirectoryName(path);
            while (!string.IsNullOrEmpty(nextDir))
            {
                retval.Insert(0,Path.GetFileName(nextDir));
                nextDir = Path.GetDirectoryName(nextDir);
            }

            return retval.ToArray();
        }

        public static string GetRelative(string directory, string file)
        {
            string fullDirectory = Path.GetFullPath(directory);
            string source = Path.GetFullPath(file);

            // Both sides end in a separator, so only whole directory names match,
            // case-insensitively. A file outside the directory is returned as its full path.
            if ((source + Path.DirectorySeparatorChar).StartsWith(fullDirectory.TrimEnd('/', Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.CurrentCultureIgnoreCase))
            {
                // Cutting the directory's length can leave leading separators, for example when
                // the directory was given without a trailing one. The loops below strip them.
                source = source.Substring(fullDirectory.Length);

                while (source.StartsWith("/"))
                    source = source.Substring(1);

                while (source.StartsWith(Path.DirectorySeparatorChar.ToString()))
                    source = source.Substring(1);
            }

            return source;
        }
    }
}
