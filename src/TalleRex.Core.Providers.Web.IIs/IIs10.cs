/*
 * Runs WP-CLI plugin updates for a hosted site and turns the JSON output into result objects.
 * UpdateWordpressPlugin checks the plugin name, confirms PHP responds, and gets a working PHAR
 * from getWpCli. It then runs one cmd line from the site's content folder. Each failure path shown
 * returns an empty array instead of throwing.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Runtime.Versioning;
using System.Text.RegularExpressions;
using TalleRex.Base.Files;
using TalleRex.Base.Log;
using TalleRex.Base.Utilities;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.Web.IIs
{
    [SupportedOSPlatform("windows")]
    public partial class IIs10 : HostingServiceProviderBase, IIsApplicationPoolProvider
    {
        private static readonly ConcurrentDictionary<string, PortalLetsEncryptInstallStatus> _namedSiteInstallStatus =
            new ConcurrentDictionary<string, PortalLetsEncryptInstallStatus>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Updates a WordPress plugin using WP-CLI.
        /// </summary>
        public WordpressUpdatePluginResult[] UpdateWordpressPlugin(WebSite site, string phpExePath, string pluginName)
        {
            // With no explicit path, the bare php command is resolved from PATH and left unquoted
            // in the command below; an explicit path is quoted there.
            string php = string.IsNullOrEmpty(phpExePath) ? " php" : phpExePath ?? "";
            string wpPath = GetSiteContentPath(site.SiteId);
            // IMPORTANT: Add a trailing backslash when wpPath is a drive root (e.g., "C:")
            // to avoid "Path C: is relative to the current drive" errors in pushd.
            wpPath = wpPath + (wpPath.EndsWith(@"\") ? "" : @"\");
            string phpFolder = Path.Combine(Paths.Application, "wp-cli");
            // The ini path is looked up for the php-cgi.exe beside the given executable, e.g.
            // C:\PHP\php.exe becomes C:\PHP\php-cgi.exe.
            string phpIniPath = GetPhpIniPath(phpExePath?.Replace("php.exe", "php-cgi.exe", StringComparison.OrdinalIgnoreCase));
            try
            {
                // The name is spliced unquoted into a cmd line, so only letters, digits,
                // underscore, dot, hyphen and space are accepted; an empty name passes and runs
                // plugin update without a name.
                if (!string.IsNullOrEmpty(pluginName) && !Regex.IsMatch(pluginName, @"^[A-Za-z0-9_.\- ]+$"))
                {
                    return [];
                }
                if (!checkPhpIsInstalled(php))
                {
                    return [];
                }
                if (!Directory.Exists(phpFolder))
                {
                    Directory.CreateDirectory(phpFolder);
                }
                string wpCli = getWpCli(php);
                if (string.IsNullOrEmpty(wpCli))
                {
                    return [];
                }
                // pushd makes WP-CLI run in the site root, and & chains the PHP call after it.
                string result = FileUtils.ExecuteCmdCommand($"pushd \"{wpPath}\" & " + (!string.IsNullOrEmpty(phpExePath) ? $"\"{php}\"" : php ?? "") + $" -c \"{phpIniPath}\" \"{wpCli}\" plugin update {pluginName} --format=json", 60000);
                // A deserialization failure lands in the catch below, which logs it and returns an
                // empty array.
                return JsonConvert.DeserializeObject<WordpressUpdatePluginResult[]>(result);
            }
            catch (Exception ex)
            {
                Log.WriteError("UpdateWordpressPlugin - Exception", ex);
                return [];
            }
        }

        private bool checkPhpIsInstalled(string php)
        {
            try
            {
                // Any exception, or output not starting with PHP in any case, counts as not
                // installed.
                return FileUtils.ExecuteSystemCommand(php, "-v").StartsWith("PHP", true, CultureInfo.InvariantCulture);
            }
            catch
            {
                return false;
            }
        }

        private string getWpCli(string php)
        {
            string phpFolder = Path.Combine(Paths.Application, "wp-cli");
            if (!Directory.Exists(phpFolder))
            {
                Directory.CreateDirectory(phpFolder);
            }
            // Download the WP-CLI PHAR if it is missing or was not refreshed today
            string pharPath = Path.Combine(phpFolder, "wp-cli.phar");
            // The PHAR is fetched at most once per local calendar day, by comparing its last write
            // date with today.
            if (!File.Exists(pharPath) || File.GetLastWriteTime(pharPath).Date < DateTime.Today)
            {
                // PHP's own copy() does the download and its output is ignored, so the --info
                // check below decides success.
                FileUtils.ExecuteSystemCommand(php, $"-r \"copy('https://raw.githubusercontent.com/wp-cli/builds/gh-pages/phar/wp-cli.phar', '{pharPath}');\"");
            }
            try
            {
                string info = FileUtils.ExecuteSystemCommand(php, $"\"{pharPath}\" --info");
                // An empty string tells the caller that WP-CLI is unusable.
                return info?.Contains("WP-CLI", StringComparison.OrdinalIgnoreCase) == true ? pharPath : "";
            }
            catch
            {
                return "";
            }
        }
    }
}
