using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalleRex.Base.Log;
using TalleRex.Base.Utilities;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Core.Providers.Web.IIs
{
    /// <summary>
    /// The PHP handlers of the server and of a site, and the site's WordPress through WP-CLI.
    /// </summary>
    public partial class IIs10
    {
        /// <summary>The PHP handlers registered at server level.</summary>
        public PhpVersion[] GetAllPhpVersionsOnServer()
        {
            var result = new List<PhpVersion>();
            using (var srvman = webObjectsSvc.GetServerManager())
                foreach (var handler in srvman.GetApplicationHostConfiguration().GetSection("system.webServer/handlers").GetCollection())
                    AddUniquePhpHandlerToList(result, handler);
            return result.ToArray();
        }

        /// <summary>The PHP handlers the site sees, the active one first.</summary>
        public PhpVersion[] GetPhpExe(WebSite site) => GetPhpVersions(site);

        /// <summary>
        /// Makes the server's PHP handler of that executable (its ScriptProcessor, or its name) the site's only one:
        /// the site's other *.php handlers go and it is added at site level.
        /// </summary>
        public void SetActivePhpHandler(WebSite site, string phpPath)
        {
            var chosen = GetAllPhpVersionsOnServer().FirstOrDefault(v =>
                    string.Equals(v.ExecutionPath, phpPath, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(v.ExecutionPath.Split('|')[0], phpPath, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(v.HandlerName, phpPath, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException($"No PHP handler of the server runs {phpPath}.", nameof(phpPath));
            using var srvman = webObjectsSvc.GetServerManager();
            var handlers = srvman.GetWebConfiguration(SiteName(site), "/").GetSection("system.webServer/handlers").GetCollection();
            foreach (var handler in handlers.Where(h => string.Equals(h["path"].ToString(), "*.php", StringComparison.OrdinalIgnoreCase)).ToList())
                handlers.Remove(handler);
            // The server's handler of the same name is removed at site level before the site's own is added.
            var remove = handlers.CreateElement("remove");
            remove["name"] = chosen.HandlerName;
            handlers.Add(remove);
            var add = handlers.CreateElement("add");
            add["name"] = chosen.HandlerName;
            add["path"] = "*.php";
            add["verb"] = "*";
            add["modules"] = "FastCgiModule";
            add["scriptProcessor"] = chosen.ExecutionPath;
            add["resourceType"] = "Either";
            handlers.Add(add);
            srvman.CommitChanges();
        }

        /// <summary>The folders of the site's content (relative, "/" for the root) that hold a wp-config.php.</summary>
        public string[] GetWordpressInstallFolders(WebSite site)
        {
            string root = GetSiteContentPath(SiteName(site));
            if (!Directory.Exists(root))
                return [];
            return Directory.EnumerateFiles(root, "wp-config.php", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(root, Path.GetDirectoryName(f)!))
                .Select(f => f == "." ? "/" : "/" + f.Replace('\\', '/'))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        /// <summary>The site's WordPress version, the latest one, its plugins and the PHP version, as WP-CLI reads them; what it can't read stays empty.</summary>
        public WordpressInfo GetWordpressInfo(WebSite site, string phpExePath)
        {
            var info = new WordpressInfo { SiteId = site.SiteId, SiteName = site.Name, Plugins = [] };
            try
            {
                string php = PhpCli(phpExePath);
                string wpPath = GetSiteContentPath(SiteName(site));
                info.PhpVersion = FileUtils.ExecuteSystemCommand(php, "-r \"echo PHP_VERSION;\"").Trim();
                info.Version = WpCli(php, wpPath, "core version").Trim();
                string updates = WpCli(php, wpPath, "core check-update --format=json").Trim();
                info.LatestVersion = updates.StartsWith('[') ? (string)JArray.Parse(updates).FirstOrDefault()?["version"] ?? info.Version : info.Version;
                info.Plugins = JsonConvert.DeserializeObject<WordpressPluginStatus[]>(WpCli(php, wpPath, "plugin list --format=json")) ?? [];
            }
            catch (Exception ex)
            {
                Log.WriteError("GetWordpressInfo", ex);
            }
            return info;
        }

        /// <summary>Downloads WordPress into the site's content folder and writes its wp-config.php for the MySQL database of the settings.</summary>
        public ResultObject InstallWordpress(WebSite site, WordpressInstallSettings settings)
        {
            var result = new ResultObject { IsSuccess = true };
            try
            {
                string php = PhpCli(settings.PhpExePath);
                string wpPath = GetSiteContentPath(SiteName(site));
                WpCli(php, wpPath, "core download --force");
                WpCli(php, wpPath, $"config create --force --skip-check --dbname=\"{settings.MySqlDatabase}\" --dbuser=\"{settings.MySqlUserName}\" " +
                    $"--dbpass=\"{settings.MySqlPassword}\" --dbhost=\"{settings.MySqlHost}\"");
            }
            catch (Exception ex)
            {
                Log.WriteError("InstallWordpress", ex);
                result.AddError("Unable to install WordPress", ex);
            }
            return result;
        }

        /// <summary>The PHP command-line executable beside a handler's php-cgi.exe (its arguments after '|' dropped); "php" when none is given.</summary>
        private static string PhpCli(string phpExePath)
        {
            if (string.IsNullOrEmpty(phpExePath))
                return "php";
            string exe = phpExePath.Split('|')[0];
            return Path.GetFileName(exe).Equals("php-cgi.exe", StringComparison.OrdinalIgnoreCase) ? Path.Combine(Path.GetDirectoryName(exe)!, "php.exe") : exe;
        }

        private string WpCli(string php, string wpPath, string arguments)
        {
            if (!checkPhpIsInstalled(php))
                throw new InvalidOperationException($"PHP does not run at {php}.");
            string wpCli = getWpCli(php);
            if (string.IsNullOrEmpty(wpCli))
                throw new InvalidOperationException("WP-CLI is not available.");
            return FileUtils.ExecuteSystemCommand(php, $"\"{wpCli}\" --path=\"{wpPath}\" {arguments}");
        }
    }
}
