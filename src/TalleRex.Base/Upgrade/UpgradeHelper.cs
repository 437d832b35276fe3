using System;
using System.IO;
using System.Threading.Tasks;
using TalleRex.Base.OS;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Base.Upgrade
{
    /// <summary>
    /// Upgrades of an installed TalleRex component. Written so far: the installed version, which a WebDAV portal
    /// instance reports when it registers itself, and a server's self-upgrade, which Core.Server starts.
    /// </summary>
    public static class UpgradeHelper
    {
        /// <summary>The installed TalleRex version (the file version of the running program), e.g. "2.1.0.0".</summary>
        public static string GetCurrentVersion()
        {
            return Server.Version.ToString();
        }

        /// <summary>
        /// The self-upgrade that Core.Server starts (ServiceProvider/UpgradeServer) and leaves running. Where the
        /// releases are published and how their installer runs is not readable from here (no part names either), so
        /// nothing is fetched through the proxy or installed: the installer log that GetInstallationLog reads
        /// (CYNEDEXInstallation-&lt;version&gt;.log.txt in the temp folder) says so, and the version stays.
        /// </summary>
        public static Task UpgradeServerAsync(ProxySettings proxySettings)
        {
            var version = GetCurrentVersion();
            return File.AppendAllTextAsync(Path.Combine(Path.GetTempPath(), $"CYNEDEXInstallation-{version}.log.txt"),
                $"{DateTime.Now:u} Upgrade requested: no release source is known to this server, nothing was installed; version {version} stays.{Environment.NewLine}");
        }
    }
}
