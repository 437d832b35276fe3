using Microsoft.Web.Administration;
using TalleRex.Core.Providers.Web.IIs.Utility;
using TalleRex.Core.Providers.Web.IIs.WebObjects;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Core.Providers.Web.IIs
{
    /// <summary>
    /// A site's virtual directories: each is an application "/name" of the site (an Enterprise Storage directory is
    /// a plain virtual directory of the site's root application), with its settings kept, as a site's are, in the
    /// configuration sections of its location "site/name".
    /// </summary>
    public partial class IIs10
    {
        private static string DirectoryPath(string directory) =>
            ConfigurationUtility.GetQualifiedVirtualPath((directory ?? string.Empty).Trim().Trim('/'));

        private static Application FindApplication(Site site, string directory) =>
            site.Applications.FirstOrDefault(a => a.Path != "/" && string.Equals(a.Path, DirectoryPath(directory), StringComparison.OrdinalIgnoreCase));

        private static VirtualDirectory FindStorageDirectory(Site site, string directory) =>
            site.Applications["/"]?.VirtualDirectories.FirstOrDefault(v => v.Path != "/" && string.Equals(v.Path, DirectoryPath(directory), StringComparison.OrdinalIgnoreCase));

        public bool VirtualDirectoryExists(string siteId, string directory)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var site = srvman.Sites[siteId ?? string.Empty];
                return site != null && (FindApplication(site, directory) != null || FindStorageDirectory(site, directory) != null);
            }
        }

        public WebVirtualDirectory[] GetVirtualDirectories(string siteId)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var site = FindSite(srvman, siteId);
                var names = site.Applications.Where(a => a.Path != "/").Select(a => a.Path)
                    .Concat(site.Applications["/"]?.VirtualDirectories.Where(v => v.Path != "/").Select(v => v.Path) ?? []);
                return names.Select(n => ReadDirectory(srvman, site, ConfigurationUtility.GetNonQualifiedVirtualPath(n))).ToArray();
            }
        }

        /// <summary>The directory with its settings; null when the site has no such directory.</summary>
        public WebVirtualDirectory GetVirtualDirectory(string siteId, string directory)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var site = FindSite(srvman, siteId);
                if (FindApplication(site, directory) == null && FindStorageDirectory(site, directory) == null)
                    return null;
                return ReadDirectory(srvman, site, directory.Trim().Trim('/'));
            }
        }

        private WebVirtualDirectory ReadDirectory(ServerManager srvman, Site site, string name)
        {
            var application = FindApplication(site, name);
            var vdir = new WebVirtualDirectory
            {
                Name = name,
                ParentSiteName = site.Name,
                ContentPath = application != null
                    ? application.VirtualDirectories["/"]?.PhysicalPath
                    : FindStorageDirectory(site, name)?.PhysicalPath,
                ApplicationPool = application?.ApplicationPoolName ?? site.Applications["/"]?.ApplicationPoolName,
                IsIIS = true,
            };
            vdir.AspNetInstalled = srvman.ApplicationPools[vdir.ApplicationPool]?.ManagedRuntimeVersion;
            ReadSettings(srvman, vdir);
            new UrlRewriteModuleService().GetUrlRewriteRules(srvman, vdir);
            return vdir;
        }

        /// <summary>Adds the directory as an application of the site, in the site's pool unless it names one; refused where it exists.</summary>
        public void CreateVirtualDirectory(string siteId, WebVirtualDirectory directory)
        {
            AddDirectory(siteId, directory, false);
        }

        /// <summary>Adds the directory as a plain virtual directory of the site's root, over the storage folder it names.</summary>
        public void CreateEnterpriseStorageVirtualDirectory(string siteId, WebVirtualDirectory directory)
        {
            AddDirectory(siteId, directory, true);
        }

        private void AddDirectory(string siteId, WebVirtualDirectory directory, bool storage)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var site = FindSite(srvman, siteId);
                var name = (directory?.Name ?? string.Empty).Trim().Trim('/');
                if (name.Length == 0)
                    throw new ArgumentException("The virtual directory has no name.", nameof(directory));
                if (FindApplication(site, name) != null || FindStorageDirectory(site, name) != null)
                    throw new InvalidOperationException($"Web site '{site.Name}' already has the virtual directory '{name}'.");
                if (string.IsNullOrEmpty(directory.ContentPath))
                    throw new ArgumentException($"The virtual directory '{name}' has no content path.", nameof(directory));

                if (storage)
                    site.Applications["/"].VirtualDirectories.Add(DirectoryPath(name), directory.ContentPath);
                else
                {
                    Directory.CreateDirectory(LocalPath(directory.ContentPath));
                    var application = site.Applications.Add(DirectoryPath(name), directory.ContentPath);
                    var pool = string.IsNullOrEmpty(directory.ApplicationPool) ? site.Applications["/"]?.ApplicationPoolName : directory.ApplicationPool;
                    if (srvman.ApplicationPools[pool] == null)
                        srvman.ApplicationPools.Add(pool);
                    application.ApplicationPoolName = pool;
                }
                directory.Name = name;
                directory.ParentSiteName = site.Name;
                WriteSettings(srvman, directory);
                srvman.CommitChanges();
            }
        }

        public void UpdateVirtualDirectory(string siteId, WebVirtualDirectory directory)
        {
            UpdateDirectory(siteId, directory);
        }

        public void UpdateEnterpriseStorageVirtualDirectory(string siteId, WebVirtualDirectory directory)
        {
            UpdateDirectory(siteId, directory);
        }

        /// <summary>A content path or pool that is given replaces the directory's; its settings are written.</summary>
        private void UpdateDirectory(string siteId, WebVirtualDirectory directory)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var site = FindSite(srvman, siteId);
                var name = (directory?.Name ?? string.Empty).Trim().Trim('/');
                var application = FindApplication(site, name);
                var storage = FindStorageDirectory(site, name);
                if (application == null && storage == null)
                    throw new InvalidOperationException($"Web site '{site.Name}' has no virtual directory '{name}'.");
                if (!string.IsNullOrEmpty(directory.ContentPath))
                {
                    if (application != null)
                    {
                        Directory.CreateDirectory(LocalPath(directory.ContentPath));
                        application.VirtualDirectories["/"].PhysicalPath = directory.ContentPath;
                    }
                    else
                        storage.PhysicalPath = directory.ContentPath;
                }
                if (application != null && !string.IsNullOrEmpty(directory.ApplicationPool))
                {
                    if (srvman.ApplicationPools[directory.ApplicationPool] == null)
                        srvman.ApplicationPools.Add(directory.ApplicationPool);
                    application.ApplicationPoolName = directory.ApplicationPool;
                }
                directory.Name = name;
                directory.ParentSiteName = site.Name;
                WriteSettings(srvman, directory);
                srvman.CommitChanges();
            }
        }

        /// <summary>Removes the directory and its configuration; its content folder stays.</summary>
        public void DeleteVirtualDirectory(string siteId, string directory)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var site = FindSite(srvman, siteId);
                var application = FindApplication(site, directory);
                var storage = FindStorageDirectory(site, directory);
                if (application == null && storage == null)
                    throw new InvalidOperationException($"Web site '{site.Name}' has no virtual directory '{directory}'.");
                if (application != null)
                    site.Applications.Remove(application);
                else
                    site.Applications["/"].VirtualDirectories.Remove(storage);
                srvman.GetApplicationHostConfiguration().RemoveLocationPath(site.Name + DirectoryPath(directory));
                srvman.CommitChanges();
            }
        }

        public bool GetDirectoryBrowseEnabled(string siteId)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                FindSite(srvman, siteId);
                return (bool)srvman.GetWebConfiguration(siteId, "/").GetSection("system.webServer/directoryBrowse")["enabled"];
            }
        }

        public void SetDirectoryBrowseEnabled(string siteId, bool enabled)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                FindSite(srvman, siteId);
                srvman.GetWebConfiguration(siteId, "/").GetSection("system.webServer/directoryBrowse")["enabled"] = enabled;
                srvman.CommitChanges();
            }
        }

        #region Settings of a site or directory

        private static bool Flag(ConfigurationElement element, string attribute, bool whenMissing = false) =>
            element.GetAttributeValue(attribute) is bool value ? value : whenMissing;

        private static string Text(ConfigurationElement element, string attribute) =>
            element.GetAttributeValue(attribute)?.ToString() is { Length: > 0 } text ? text : null;

        /// <summary>Reads the directory's (or site's) settings from the sections of its location.</summary>
        private static void ReadSettings(ServerManager srvman, WebVirtualDirectory vdir)
        {
            var config = srvman.GetWebConfiguration(GetSiteIdFromVirtualDir(vdir), vdir.VirtualPath);

            vdir.EnableDirectoryBrowsing = Flag(config.GetSection("system.webServer/directoryBrowse"), "enabled");
            vdir.DefaultDocs = string.Join(",", config.GetSection("system.webServer/defaultDocument").GetCollection("files").Select(f => Text(f, "value")).Where(f => f != null));

            var anonymous = config.GetSection("system.webServer/security/authentication/anonymousAuthentication");
            vdir.EnableAnonymousAccess = Flag(anonymous, "enabled");
            vdir.AnonymousUsername = Text(anonymous, "userName");
            vdir.EnableBasicAuthentication = Flag(config.GetSection("system.webServer/security/authentication/basicAuthentication"), "enabled");
            vdir.EnableWindowsAuthentication = Flag(config.GetSection("system.webServer/security/authentication/windowsAuthentication"), "enabled");

            var compression = config.GetSection("system.webServer/urlCompression");
            vdir.EnableDynamicCompression = Flag(compression, "doDynamicCompression");
            vdir.EnableStaticCompression = Flag(compression, "doStaticCompression", true);

            var asp = config.GetSection("system.webServer/asp");
            vdir.EnableParentPaths = Flag(asp, "enableParentPaths");
            vdir.ScriptErrorSentToBrowser = Flag(asp, "scriptErrorSentToBrowser");

            var redirect = config.GetSection("system.webServer/httpRedirect");
            vdir.HttpRedirectEnabled = Flag(redirect, "enabled");
            vdir.HttpRedirect = Text(redirect, "destination");
            vdir.RedirectExactUrl = Flag(redirect, "exactDestination");
            vdir.RedirectDirectoryBelow = Flag(redirect, "childOnly");
            vdir.RedirectPermanent = Text(redirect, "httpResponseStatus") == "Permanent";

            vdir.HttpHeaders = config.GetSection("system.webServer/httpProtocol").GetCollection("customHeaders")
                .Select(h => new HttpHeader { Key = Text(h, "name"), Value = Text(h, "value") }).ToArray();
            vdir.MimeMaps = config.GetSection("system.webServer/staticContent").GetCollection()
                .Select(m => new MimeMap { Extension = Text(m, "fileExtension"), MimeType = Text(m, "mimeType") }).ToArray();
        }

        /// <summary>Writes the directory's (or site's) settings to the sections of its location.</summary>
        private static void WriteSettings(ServerManager srvman, WebVirtualDirectory vdir)
        {
            var config = srvman.GetWebConfiguration(GetSiteIdFromVirtualDir(vdir), vdir.VirtualPath);

            config.GetSection("system.webServer/directoryBrowse")["enabled"] = vdir.EnableDirectoryBrowsing;

            var defaultDocument = config.GetSection("system.webServer/defaultDocument");
            var files = defaultDocument.GetCollection("files");
            files.Clear();
            foreach (var doc in (vdir.DefaultDocs ?? string.Empty).Split([',', ';', '\n'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var file = files.CreateElement("add");
                file["value"] = doc;
                files.Add(file);
            }
            defaultDocument["enabled"] = files.Count > 0;

            var anonymous = config.GetSection("system.webServer/security/authentication/anonymousAuthentication");
            anonymous["enabled"] = vdir.EnableAnonymousAccess;
            if (!string.IsNullOrEmpty(vdir.AnonymousUsername))
                anonymous["userName"] = vdir.AnonymousUsername;
            if (!string.IsNullOrEmpty(vdir.AnonymousUserPassword) && !vdir.UseExistingAnonymousUserPassword)
                anonymous["password"] = vdir.AnonymousUserPassword;
            config.GetSection("system.webServer/security/authentication/basicAuthentication")["enabled"] = vdir.EnableBasicAuthentication;
            config.GetSection("system.webServer/security/authentication/windowsAuthentication")["enabled"] = vdir.EnableWindowsAuthentication;

            var compression = config.GetSection("system.webServer/urlCompression");
            compression["doDynamicCompression"] = vdir.EnableDynamicCompression;
            compression["doStaticCompression"] = vdir.EnableStaticCompression;

            var asp = config.GetSection("system.webServer/asp");
            asp["enableParentPaths"] = vdir.EnableParentPaths;
            asp["scriptErrorSentToBrowser"] = vdir.ScriptErrorSentToBrowser;

            var redirect = config.GetSection("system.webServer/httpRedirect");
            redirect["enabled"] = vdir.HttpRedirectEnabled && !string.IsNullOrEmpty(vdir.HttpRedirect);
            redirect["destination"] = vdir.HttpRedirect ?? string.Empty;
            redirect["exactDestination"] = vdir.RedirectExactUrl;
            redirect["childOnly"] = vdir.RedirectDirectoryBelow;
            redirect["httpResponseStatus"] = vdir.RedirectPermanent ? "Permanent" : "Found";

            if (vdir.HttpHeaders != null)
                WriteHeaders(config, vdir);

            if (vdir.MimeMaps != null)
            {
                var staticContent = config.GetSection("system.webServer/staticContent").GetCollection();
                staticContent.Clear();
                foreach (var map in vdir.MimeMaps.Where(m => !string.IsNullOrEmpty(m?.Extension) && !string.IsNullOrEmpty(m.MimeType)))
                {
                    var element = staticContent.CreateElement("mimeMap");
                    element["fileExtension"] = map.Extension;
                    element["mimeType"] = map.MimeType;
                    staticContent.Add(element);
                }
            }
        }

        /// <summary>The custom response headers become the directory's; one without a name is skipped.</summary>
        private static void WriteHeaders(Configuration config, WebVirtualDirectory vdir)
        {
            var headers = config.GetSection("system.webServer/httpProtocol").GetCollection("customHeaders");
            headers.Clear();
            foreach (var header in (vdir.HttpHeaders ?? []).Where(h => !string.IsNullOrWhiteSpace(h?.Key)))
            {
                var element = headers.CreateElement("add");
                element["name"] = header.Key;
                element["value"] = header.Value ?? string.Empty;
                headers.Add(element);
            }
        }

        #endregion
    }
}
