using System.IO;

namespace GitExternalRepository
{
    public static class PathUtility
    {
        private static readonly char[] DirectorySeparators = new[] { '\\', '/' };

        /// <summary>
        /// A base ending in '\' or '/' is the directory itself; any other base is taken as a file,
        /// so the result is relative to its directory. Relative paths are taken from the current
        /// directory, and the result uses this OS's separator.
        /// </summary>
        public static string GetRelativePath(string basePath, string path)
        {
            string baseDirectory = basePath.TrimEnd(DirectorySeparators);
            if (baseDirectory.Length == basePath.Length)
            {
                baseDirectory = Path.GetDirectoryName(Path.GetFullPath(basePath));
            }
            return Path.GetRelativePath(Path.GetFullPath(baseDirectory), Path.GetFullPath(path));
        }

        public static string Combine(params string[] paths)
        {
            return Path.Combine(paths);
        }

        public static bool AreSame(string path1, string path2)
        {
            return Path.GetFullPath(path1).TrimEnd(DirectorySeparators) == Path.GetFullPath(path2).TrimEnd(DirectorySeparators);
        }
    }
}
