using Microsoft.Web.Administration;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.Web.IIs.WebObjects;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Web;
using HostsEditService = TalleRex.Core.Providers.Web.IIs.System.HostsEditService;

namespace TalleRex.Core.Providers.Web.IIs
{
    /// <summary>
    /// Web sites and their application pools. A site's id is its IIS site name; it answers on port 80 of its
    /// dedicated address (all addresses when it has none) for each of its host names, and its root application
    /// runs in the pool the site names (one named after the site by default).
    /// </summary>
    public partial class IIs10
    {
        private const int HttpPort = 80;

        private static Site FindSite(ServerManager srvman, string siteId) =>
            srvman.Sites[siteId ?? string.Empty] ?? throw new InvalidOperationException($"Web site '{siteId}' is not found.");

        private static ApplicationPool SitePool(ServerManager srvman, string siteId)
        {
            var poolName = FindSite(srvman, siteId).Applications["/"]?.ApplicationPoolName;
            return srvman.ApplicationPools[poolName] ?? throw new InvalidOperationException($"The application pool of web site '{siteId}' is not found.");
        }

        private static string BindingInformation(string ip, string host) =>
            $"{(string.IsNullOrEmpty(ip) ? "*" : ip)}:{HttpPort}:{(host ?? string.Empty).Trim().ToLowerInvariant()}";

        /// <summary>The address of the site's first http binding; null when it answers on all addresses.</summary>
        private static string SiteIp(Site site)
        {
            var info = site.Bindings.FirstOrDefault(b => b.Protocol == "http")?.BindingInformation;
            var ip = info == null || info.LastIndexOf(':') < 0 ? null : info.Substring(0, info.LastIndexOf(':', Math.Max(info.LastIndexOf(':') - 1, 0)));
            return string.IsNullOrEmpty(ip) || ip == "*" ? null : ip;
        }

        /// <summary>Refuses binding information that another site already holds.</summary>
        private static void DemandBindingsFree(ServerManager srvman, string siteId, IEnumerable<string> bindingInformation)
        {
            foreach (var info in bindingInformation)
            {
                var holder = srvman.Sites.FirstOrDefault(s => !string.Equals(s.Name, siteId, StringComparison.OrdinalIgnoreCase)
                    && s.Bindings.Any(b => string.Equals(b.BindingInformation, info, StringComparison.OrdinalIgnoreCase)));
                if (holder != null)
                    throw new InvalidOperationException($"The binding '{info}' is already used by web site '{holder.Name}'.");
            }
        }

        public void ChangeSiteState(string siteId, ServerState state)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var site = FindSite(srvman, siteId);
                switch (state)
                {
                    case ServerState.Started:
                    case ServerState.Starting:
                    case ServerState.Continuing:
                        site.Start();
                        break;
                    case ServerState.Stopped:
                    case ServerState.Stopping:
                    case ServerState.Paused:
                    case ServerState.Pausing:
                        site.Stop();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(state), state, "A site can only be started or stopped.");
                }
                srvman.CommitChanges();
            }
        }

        public ServerState GetSiteState(string siteId)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return ToServerState(FindSite(srvman, siteId).State);
        }

        private static ServerState ToServerState(ObjectState state) => state switch
        {
            ObjectState.Starting => ServerState.Starting,
            ObjectState.Started => ServerState.Started,
            ObjectState.Stopping => ServerState.Stopping,
            ObjectState.Stopped => ServerState.Stopped,
            _ => ServerState.Unknown
        };

        /// <summary>
        /// The account the current process's pool (APP_POOL_ID) runs as; outside IIS, the process's own user.
        /// </summary>
        public string GetAppPoolUsername()
        {
            var appPoolId = Environment.GetEnvironmentVariable("APP_POOL_ID", EnvironmentVariableTarget.Process);
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var pool = string.IsNullOrEmpty(appPoolId) ? null : srvman.ApplicationPools[appPoolId];
                return pool == null ? Environment.UserName : PoolAccount(pool);
            }
        }

        private static string PoolAccount(ApplicationPool pool) => pool.ProcessModel.IdentityType switch
        {
            ProcessModelIdentityType.SpecificUser => pool.ProcessModel.UserName,
            ProcessModelIdentityType.LocalSystem => @"NT AUTHORITY\SYSTEM",
            ProcessModelIdentityType.LocalService => @"NT AUTHORITY\LOCAL SERVICE",
            ProcessModelIdentityType.NetworkService => @"NT AUTHORITY\NETWORK SERVICE",
            _ => @"IIS AppPool\" + pool.Name
        };

        /// <summary>The site's id when a site of that name exists, else null.</summary>
        public string GetSiteId(string siteName)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return srvman.Sites[siteName ?? string.Empty]?.Name;
        }

        /// <summary>The accounts the sites' pools run as (sites that are not found are left out).</summary>
        public string[] GetSitesAccounts(string[] siteIds)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return (siteIds ?? [])
                    .Select(id => srvman.Sites[id ?? string.Empty]?.Applications["/"]?.ApplicationPoolName)
                    .Select(pool => srvman.ApplicationPools[pool])
                    .Where(pool => pool != null)
                    .Select(PoolAccount)
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .ToArray();
        }

        public bool SiteExists(string siteId)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return srvman.Sites[siteId ?? string.Empty] != null;
        }

        public string[] GetSites()
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return srvman.Sites.Select(s => s.Name).ToArray();
        }

        /// <summary>The site with its root directory's settings; null when there is no such site.</summary>
        public WebSite GetSite(string siteId)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var site = srvman.Sites[siteId ?? string.Empty];
                if (site == null)
                    return null;
                var root = site.Applications["/"];
                var ip = SiteIp(site);
                var webSite = new WebSite
                {
                    Name = site.Name,
                    SiteId = site.Name,
                    IisId = site.Id,
                    SiteState = ToServerState(site.State),
                    ContentPath = root?.VirtualDirectories["/"]?.PhysicalPath,
                    ApplicationPool = root?.ApplicationPoolName,
                    SiteIPAddress = ip,
                    IsDedicatedIP = ip != null,
                    SniEnabled = site.Bindings.Any(b => b.Protocol == "https" && b.SslFlags.HasFlag(SslFlags.Sni)),
                    IsIIS = true,
                };
                webSite.Enable32BitAppOnWin64 = srvman.ApplicationPools[webSite.ApplicationPool]?.Enable32BitAppOnWin64 ?? false;
                webSite.AspNetInstalled = srvman.ApplicationPools[webSite.ApplicationPool]?.ManagedRuntimeVersion;
                webSite.SecuredFoldersInstalled = SecuredFoldersModule(srvman, site.Name) != null;
                ReadSettings(srvman, webSite);
                new UrlRewriteModuleService().GetUrlRewriteRules(srvman, webSite);
                return webSite;
            }
        }

        public ServerBinding[] GetSiteBindings(string siteId)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return FindSite(srvman, siteId).Bindings.Select(b => new ServerBinding { Host = b.Host }).ToArray();
        }

        /// <summary>
        /// Makes the site, bound on its name, with its content folder and its pool (made when missing); refused
        /// where a site of the name exists or another site holds the binding. Answers the new site's id.
        /// </summary>
        public string CreateSite(WebSite site)
        {
            Log.WriteStart(nameof(CreateSite));
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                if (string.IsNullOrWhiteSpace(site?.Name))
                    throw new ArgumentException("The web site has no name.", nameof(site));
                if (srvman.Sites[site.Name] != null)
                    throw new InvalidOperationException($"Web site '{site.Name}' already exists.");
                var binding = BindingInformation(site.SiteIPAddress, site.Name);
                DemandBindingsFree(srvman, site.Name, [binding]);

                CreateSiteDirectories(site);
                var poolName = string.IsNullOrEmpty(site.ApplicationPool) ? site.Name : site.ApplicationPool;
                var pool = srvman.ApplicationPools[poolName] ?? srvman.ApplicationPools.Add(poolName);
                if (!string.IsNullOrEmpty(site.AspNetInstalled))
                    pool.ManagedRuntimeVersion = site.AspNetInstalled;
                pool.Enable32BitAppOnWin64 = site.Enable32BitAppOnWin64;

                var created = srvman.Sites.Add(site.Name, "http", binding, site.ContentPath);
                created.Applications["/"].ApplicationPoolName = poolName;
                site.SiteId = created.Name;
                site.ParentSiteName = null;
                WriteSettings(srvman, site);
                srvman.CommitChanges();
                Log.WriteEnd(nameof(CreateSite));
                return created.Name;
            }
        }

        /// <summary>
        /// Makes the site <see cref="ServiceProviderItem.Name"/> as a copy of the site <see cref="WebSite.SiteId"/>:
        /// its settings and virtual directories, its content copied into the new site's content folder.
        /// </summary>
        public string CloneSite(WebSite site)
        {
            var source = GetSite(site?.SiteId) ?? throw new InvalidOperationException($"Web site '{site?.SiteId}' is not found.");
            var directories = GetVirtualDirectories(source.SiteId);
            var clone = source;
            clone.Name = site.Name;
            clone.SiteIPAddress = site.SiteIPAddress;
            clone.ApplicationPool = site.ApplicationPool;
            clone.ContentPath = string.IsNullOrEmpty(site.ContentPath) ? source.ContentPath : site.ContentPath;
            var sourcePath = source.ContentPath;
            var siteId = CreateSite(clone);
            if (!string.Equals(LocalPath(sourcePath), LocalPath(clone.ContentPath), StringComparison.Ordinal))
                CopySiteDirectory(sourcePath, clone.ContentPath);
            foreach (var directory in directories)
            {
                directory.ParentSiteName = siteId;
                CreateVirtualDirectory(siteId, directory);
            }
            return siteId;
        }

        /// <summary>Makes the site's content folder (with its parents) where it is missing.</summary>
        public void CreateSiteDirectories(WebSite site)
        {
            if (string.IsNullOrEmpty(site?.ContentPath))
                throw new ArgumentException("The web site has no content path.", nameof(site));
            Directory.CreateDirectory(LocalPath(site.ContentPath));
        }

        /// <summary>Copies the folder with its files and subfolders into dest, overwriting files of the same name.</summary>
        public void CopySiteDirectory(string source, string dest)
        {
            var from = new DirectoryInfo(LocalPath(source));
            if (!from.Exists)
                throw new DirectoryNotFoundException($"Folder '{source}' is not found.");
            var to = LocalPath(dest);
            Directory.CreateDirectory(to);
            foreach (var dir in from.GetDirectories("*", SearchOption.AllDirectories))
                Directory.CreateDirectory(Path.Combine(to, Path.GetRelativePath(from.FullName, dir.FullName)));
            foreach (var file in from.GetFiles("*", SearchOption.AllDirectories))
                file.CopyTo(Path.Combine(to, Path.GetRelativePath(from.FullName, file.FullName)), true);
        }

        /// <summary>
        /// Writes the site's settings; a content path or pool that is given replaces the site's, and its address
        /// (none for all addresses) goes to its http bindings.
        /// </summary>
        public void UpdateSite(WebSite site)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var siteId = string.IsNullOrEmpty(site.SiteId) ? site.Name : site.SiteId;
                var iisSite = FindSite(srvman, siteId);
                var root = iisSite.Applications["/"];
                if (!string.IsNullOrEmpty(site.ContentPath))
                {
                    root.VirtualDirectories["/"].PhysicalPath = site.ContentPath;
                    Directory.CreateDirectory(LocalPath(site.ContentPath));
                }
                if (!string.IsNullOrEmpty(site.ApplicationPool))
                {
                    if (srvman.ApplicationPools[site.ApplicationPool] == null)
                        srvman.ApplicationPools.Add(site.ApplicationPool);
                    root.ApplicationPoolName = site.ApplicationPool;
                }
                var pool = srvman.ApplicationPools[root.ApplicationPoolName];
                if (pool != null)
                    pool.Enable32BitAppOnWin64 = site.Enable32BitAppOnWin64;

                var rebound = iisSite.Bindings.Where(b => b.Protocol == "http")
                    .Select(b => (Binding: b, Info: BindingInformation(site.SiteIPAddress, b.Host))).ToList();
                DemandBindingsFree(srvman, iisSite.Name, rebound.Select(b => b.Info));
                foreach (var (binding, info) in rebound)
                    binding.BindingInformation = info;

                site.SiteId = site.Name = iisSite.Name;
                site.ParentSiteName = null;
                WriteSettings(srvman, site);
                srvman.CommitChanges();
            }
        }

        /// <summary>
        /// The site's http bindings become one for each host name, on the site's address; its https bindings stay.
        /// Refused where another site holds one; an empty list changes nothing unless empty bindings are allowed.
        /// </summary>
        public void UpdateSiteBindings(string siteId, ServerBinding[] bindings, bool emptyBindingsAllowed)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var site = FindSite(srvman, siteId);
                var hosts = (bindings ?? []).Select(b => b?.Host).Where(h => h != null).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                if (hosts.Count == 0 && !emptyBindingsAllowed)
                {
                    Log.WriteWarning($"No bindings were given for web site '{siteId}'; its bindings are left as they are.");
                    return;
                }
                var ip = SiteIp(site);
                var infos = hosts.Select(h => BindingInformation(ip, h)).ToList();
                DemandBindingsFree(srvman, site.Name, infos);
                foreach (var binding in site.Bindings.Where(b => b.Protocol == "http").ToList())
                    site.Bindings.Remove(binding);
                foreach (var info in infos)
                    site.Bindings.Add(info, "http");
                srvman.CommitChanges();
            }
        }

        /// <summary>Maps the site's host names in the hosts file, where the service's MapWebsiteIpAddressInHosts asks for it.</summary>
        public void UpdateHostsEntry(WebSite site, ServerBinding[] bindings)
        {
            if (ProviderSettings.GetBool("MapWebsiteIpAddressInHosts"))
                new HostsEditService().UpdateHostsEntry(site, bindings);
            else
                Log.WriteInfo($"MapWebsiteIpAddressInHosts is off: the hosts file is not changed for web site '{site?.Name}'.");
        }

        /// <summary>The site's custom response headers become its <see cref="WebVirtualDirectory.HttpHeaders"/>.</summary>
        public void UpdateSiteHeaders(WebSite site)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var siteId = string.IsNullOrEmpty(site.SiteId) ? site.Name : site.SiteId;
                FindSite(srvman, siteId);
                WriteHeaders(srvman.GetWebConfiguration(siteId, "/"), site);
                srvman.CommitChanges();
            }
        }

        public void SetCommonUrlRewriteRules(WebVirtualDirectory virtualDir)
        {
            new UrlRewriteModuleService().SetCommonUrlRewriteRules(virtualDir);
        }

        /// <summary>
        /// Deletes the site with its configuration, and its pool where no other application uses it. The content
        /// folder stays in the space, except where it is on storage (<paramref name="inStorage"/>), which the site alone uses.
        /// </summary>
        public void DeleteSite(string siteId, bool inStorage)
        {
            Log.WriteStart(nameof(DeleteSite));
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var site = FindSite(srvman, siteId);
                var poolName = site.Applications["/"]?.ApplicationPoolName;
                var contentPath = site.Applications["/"]?.VirtualDirectories["/"]?.PhysicalPath;
                srvman.Sites.Remove(site);
                var config = srvman.GetApplicationHostConfiguration();
                foreach (var location in config.GetLocationPaths().Where(p =>
                    string.Equals(p, site.Name, StringComparison.OrdinalIgnoreCase) || p.StartsWith(site.Name + "/", StringComparison.OrdinalIgnoreCase)))
                    config.RemoveLocationPath(location);
                var pool = srvman.ApplicationPools[poolName];
                if (pool != null && !srvman.Sites.SelectMany(s => s.Applications).Any(a => string.Equals(a.ApplicationPoolName, poolName, StringComparison.OrdinalIgnoreCase)))
                    srvman.ApplicationPools.Remove(pool);
                srvman.CommitChanges();
                if (inStorage && !string.IsNullOrEmpty(contentPath) && Directory.Exists(LocalPath(contentPath)))
                    Directory.Delete(LocalPath(contentPath), true);
            }
            Log.WriteEnd(nameof(DeleteSite));
        }

        /// <summary>Makes the site's content folder again where it was removed; answers its path.</summary>
        public string RestoreSiteContentFolder(string siteId)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var path = FindSite(srvman, siteId).Applications["/"]?.VirtualDirectories["/"]?.PhysicalPath;
                if (string.IsNullOrEmpty(path))
                    throw new InvalidOperationException($"Web site '{siteId}' has no content folder.");
                Directory.CreateDirectory(LocalPath(path));
                return path;
            }
        }

        #region Application pools

        public void ChangeAppPoolState(string siteId, AppPoolState state)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var pool = SitePool(srvman, siteId);
                switch (state)
                {
                    case AppPoolState.Started:
                    case AppPoolState.Starting:
                        pool.Start();
                        break;
                    case AppPoolState.Stopped:
                    case AppPoolState.Stopping:
                        pool.Stop();
                        break;
                    case AppPoolState.Recycle:
                        pool.Recycle();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(state), state, "A pool can only be started, stopped or recycled.");
                }
                srvman.CommitChanges();
            }
        }

        public AppPoolState GetAppPoolState(string siteId)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return SitePool(srvman, siteId).State switch
                {
                    ObjectState.Starting => AppPoolState.Starting,
                    ObjectState.Started => AppPoolState.Started,
                    ObjectState.Stopping => AppPoolState.Stopping,
                    ObjectState.Stopped => AppPoolState.Stopped,
                    _ => AppPoolState.Unknown
                };
        }

        /// <summary>
        /// Throttles the site's pool at the CPU percentage that the site (its "AppPoolCpuLimit" property) or the
        /// service gives; none, or 0, lifts the limit.
        /// </summary>
        public void SetAppPoolCpuLimit(WebSite site)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var pool = SitePool(srvman, string.IsNullOrEmpty(site.SiteId) ? site.Name : site.SiteId);
                var percent = site.GetValue<int>("AppPoolCpuLimit");
                if (percent <= 0)
                    percent = ProviderSettings.GetInt("AppPoolCpuLimit");
                var cpu = pool.GetChildElement("cpu");
                // IIS counts the limit in 1/1000ths of a percent.
                cpu["limit"] = percent > 0 ? Math.Min(percent, 100) * 1000 : 0;
                cpu["action"] = percent > 0 ? "Throttle" : "NoAction";
                srvman.CommitChanges();
            }
        }

        #endregion
    }
}
