namespace TalleRex.Core.Providers.Web.IIs
{
    /// <summary>
    /// The local form of the content paths the Enterprise Server sends.
    /// </summary>
    public partial class IIs10
    {
        /// <summary>
        /// A content path as this host's file system takes it: environment variables expanded; off Windows, '\'
        /// separators turned to '/' and a drive letter dropped (so "C:\HostingSpaces\..." is "/HostingSpaces/...").
        /// </summary>
        protected static string LocalPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;
            path = Environment.ExpandEnvironmentVariables(path);
            if (OperatingSystem.IsWindows())
                return path;
            if (path.Length > 1 && path[1] == ':' && char.IsLetter(path[0]))
                path = path.Substring(2);
            return path.Replace('\\', '/');
        }
    }
}
