using System.Diagnostics;
using System.Runtime.Versioning;
using Microsoft.Win32;
using TalleRex.Core.Providers.Web.IIs.Common;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.FTP;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Core.Providers.Web.IIs
{
    /// <summary>
    /// The IIS 10 web server provider: the members its part files share.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public partial class IIs10 : HostingServiceProviderBase, IGenericWebServer
    {
        protected readonly ConfigurationModuleService webObjectsSvc = new ConfigurationModuleService();

        /// <summary>
        /// IIS 10 or later is installed when the InetStp key holds a MajorVersion of 10 or more.
        /// </summary>
        public override bool IsInstalled()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\InetStp"))
                return key?.GetValue("MajorVersion") is int major && major >= 10;
        }

        /// <summary>
        /// A space's items follow its status: its sites are started or stopped, its FTP accounts' users may sign in or not.
        /// </summary>
        public override void ChangeServiceItemsState(ServiceProviderItem[] items, bool enabled)
        {
            foreach (var item in items ?? [])
            {
                if (item is WebSite site)
                    ChangeSiteState(site.SiteId ?? site.Name, enabled ? ServerState.Started : ServerState.Stopped);
                else if (item is FtpAccount account)
                    SetAccountEnabled(account.Name, enabled);
            }
        }

        /// <summary>A deleted space's sites and FTP accounts go; a site that is no longer here is passed over.</summary>
        public override void DeleteServiceItems(ServiceProviderItem[] items)
        {
            foreach (var item in items ?? [])
            {
                if (item is WebSite site && SiteExists(site.SiteId ?? site.Name))
                    DeleteSite(site.SiteId ?? site.Name, false);
                else if (item is FtpAccount account)
                    DeleteAccount(account.Name);
            }
        }

        public ApplicationPoolInfo[] GetAllApplicationPools()
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return srvman.ApplicationPools.Select(pool => new ApplicationPoolInfo
                {
                    Name = pool.Name,
                    IdentityType = pool.ProcessModel.IdentityType.ToString(),
                    UserName = pool.ProcessModel.UserName,
                    ManagedRuntimeVersion = pool.ManagedRuntimeVersion,
                    ManagedPipelineMode = pool.ManagedPipelineMode.ToString(),
                    AutoStart = pool.AutoStart,
                    State = pool.State.ToString()
                }).ToArray();
        }

        public string[] GetApplicationPoolNames()
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return srvman.ApplicationPools.Select(pool => pool.Name).ToArray();
        }

        /// <summary>
        /// The physical path of the site's root folder, with environment variables expanded.
        /// </summary>
        protected string GetSiteContentPath(string siteId)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return Environment.ExpandEnvironmentVariables(srvman.Sites[siteId].Applications["/"].VirtualDirectories["/"].PhysicalPath);
        }

        /// <summary>
        /// The IIS site name of a site or of a virtual directory's parent site.
        /// </summary>
        protected static string GetSiteIdFromVirtualDir(WebVirtualDirectory virtualDir)
        {
            return string.IsNullOrEmpty(virtualDir.ParentSiteName) ? virtualDir.Name : virtualDir.ParentSiteName;
        }

        protected static string GetPhpExecutableVersion(string phpFullPath)
        {
            return FileVersionInfo.GetVersionInfo(phpFullPath).ProductVersion;
        }

        /// <summary>
        /// php.ini is read from the folder of the PHP executable.
        /// </summary>
        protected static string GetPhpIniPath(string phpExePath)
        {
            return Path.Combine(Path.GetDirectoryName(phpExePath) ?? string.Empty, "php.ini");
        }

        /// <summary>
        /// Removes the site's [PATH=content path] section, up to the next section, from the php.ini of
        /// every PHP handler the site sees.
        /// </summary>
        protected void DeleteWebisteSettingsOnPhp(WebSite site)
        {
            string header = $"[PATH={site.ContentPath}]";
            foreach (var phpVersion in GetPhpVersions(site))
            {
                string phpIniPath = GetPhpIniPath(phpVersion.ExecutionPath.Split('|')[0]);
                if (!File.Exists(phpIniPath))
                    continue;
                var kept = new List<string>();
                bool inSection = false;
                foreach (var line in File.ReadAllLines(phpIniPath))
                {
                    if (line.StartsWith('['))
                        inSection = line == header;
                    if (!inSection)
                        kept.Add(line);
                }
                File.WriteAllLines(phpIniPath, kept);
            }
        }
    }
}
