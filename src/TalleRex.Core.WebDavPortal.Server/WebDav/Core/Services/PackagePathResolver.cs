namespace TalleRex.WebDav.Core.Services
{
    /// <summary>
    /// Checks that paths and names sent by the portal stay plain: relative paths of ordinary names that cannot climb out
    /// of (or jump past) the folder they are resolved under.
    /// </summary>
    public static class PackagePathResolver
    {
        private static readonly char[] NotInName = { '/', '\\', ':', '\0' };

        /// <summary>
        /// A relative path ("Docs/a/b.txt", a trailing slash allowed) whose every segment is a plain name: not rooted,
        /// no backslashes or drive colons, no empty, "." or ".." segments.
        /// </summary>
        public static bool IsPlainRelativePath(string path)
        {
            if (string.IsNullOrEmpty(path) || path[0] == '/')
                return false;

            var trimmed = path.EndsWith('/') ? path.Substring(0, path.Length - 1) : path;
            return trimmed.Length > 0 && trimmed.Split('/').All(IsPlainName);
        }

        /// <summary>
        /// One file or folder name: not empty, not "." or "..", no path separators, colons or control characters.
        /// </summary>
        public static bool IsPlainName(string name)
        {
            return !string.IsNullOrEmpty(name)
                && name != "." && name != ".."
                && name.IndexOfAny(NotInName) < 0
                && !name.Any(char.IsControl);
        }
    }
}
