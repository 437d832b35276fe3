using Microsoft.Win32;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Core.Providers.Web.IIs
{
    /// <summary>
    /// The host the provider runs on, and the local form of the content paths the Enterprise Server sends.
    /// </summary>
    public partial class IIs10
    {
        public bool IsUnixHost() => !OperatingSystem.IsWindows();

        public bool IsWindowsHost() => OperatingSystem.IsWindows();

        public Platforms HostPlatform() =>
            OperatingSystem.IsWindows() ? Platforms.Windows
            : OperatingSystem.IsLinux() ? Platforms.Linux
            : OperatingSystem.IsMacOS() ? Platforms.Mac
            : Platforms.Unknown;

        /// <summary>The provider runs inside Core.Server, an ASP.NET Core program on Kestrel.</summary>
        public HttpServers HostServer() => HttpServers.Kestrel;

        public Version HostVersion() => Environment.OSVersion.Version;

        /// <summary>
        /// The MajorVersion under the InetStp key; 0 where no IIS is installed (no key, or a host without a registry).
        /// </summary>
        public int GetInstalledIisVersion()
        {
            if (!OperatingSystem.IsWindows())
                return 0;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\InetStp"))
                return key?.GetValue("MajorVersion") is int major ? major : 0;
        }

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
