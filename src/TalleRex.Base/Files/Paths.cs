using System;
using System.IO;

namespace TalleRex.Base.Files
{
    /// <summary>
    /// Folders of the running application.
    /// </summary>
    public static class Paths
    {
        /// <summary>
        /// The folder the application runs from.
        /// </summary>
        public static string Application => AppContext.BaseDirectory;

        /// <summary>
        /// Maps an application-relative path ("~/x" or a relative path) to a full path below
        /// <see cref="Application"/>; a rooted path is returned unchanged.
        /// </summary>
        public static string Map(string path)
        {
            if (path.StartsWith("~"))
            {
                path = path.Substring(1).TrimStart('/', '\\');
            }

            return Path.IsPathRooted(path) ? path : Path.GetFullPath(Path.Combine(Application, path));
        }
    }
}
