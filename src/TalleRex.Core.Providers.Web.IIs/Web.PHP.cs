/*
 * Collects the PHP FastCGI handlers that a site or virtual directory can see, and appends per-site
 * sections to a php.ini file. GetPhpVersions scans three handler collections: the directory's own
 * path, the site root when the directory is not the site itself, and the server-wide
 * applicationHost configuration. It passes each handler to AddUniquePhpHandlerToList, which keeps
 * only *.php FastCGI handlers whose executable exists and skips repeats. The overload without a
 * ServerManager gets one from webObjectsSvc and disposes it after the scan.
 */
using Microsoft.Web.Administration;
using TalleRex.Providers.Base.Web;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TalleRex.Core.Providers.Web.IIs
{
    public partial class IIs10
    {
        protected void AddUniquePhpHandlerToList(List<PhpVersion> result, ConfigurationElement handler)
        {
            if (string.Equals(handler["path"].ToString(), "*.php", StringComparison.OrdinalIgnoreCase))
            {
                // ScriptProcessor can carry arguments after a pipe, and only the part before the
                // pipe is the executable. For example, "C:\php\php-cgi.exe|-d x=1" gives
                // "C:\php\php-cgi.exe". The full string, arguments included, is kept as
                // ExecutionPath.
                string phpFullPath = handler["ScriptProcessor"].ToString().Split('|')[0];

                if (string.Equals(handler["Modules"].ToString(), "FastCgiModule", StringComparison.OrdinalIgnoreCase) && File.Exists(phpFullPath))
                {
                    var handlerName = handler["Name"].ToString();
                    // A handler is a repeat when both its name and its full ScriptProcessor match
                    // a listed entry, as happens when inherited configuration shows it at several
                    // levels.
                    if (!result.Exists(v => v.HandlerName == handlerName && v.ExecutionPath == handler["ScriptProcessor"].ToString()))
                    {
                        result.Add(new PhpVersion
                        {
                            HandlerName = handlerName,
                            Version = GetPhpExecutableVersion(phpFullPath),
                            ExecutionPath = handler["ScriptProcessor"].ToString()
                        });
                    }
                }
            }
        }

        protected PhpVersion[] GetPhpVersions(ServerManager srvman, WebVirtualDirectory virtualDir)
        {
            var result = new global::System.Collections.Generic.List<PhpVersion>();

            foreach (var handler in srvman.GetWebConfiguration(GetSiteIdFromVirtualDir(virtualDir), virtualDir.VirtualPath)
                                         .GetSection("system.webServer/handlers").GetCollection())
                AddUniquePhpHandlerToList(result, handler);

            // The list order follows this scan, so entries from the closest configuration level
            // come first.
            if (virtualDir is not WebSite)
                foreach (var handler in srvman.GetWebConfiguration(GetSiteIdFromVirtualDir(virtualDir), "/")
                                             .GetSection("system.webServer/handlers").GetCollection())
                    AddUniquePhpHandlerToList(result, handler);

            foreach (var handler in srvman.GetApplicationHostConfiguration()
                                         .GetSection("system.webServer/handlers").GetCollection())
                AddUniquePhpHandlerToList(result, handler);

            return result.ToArray();
        }

        protected PhpVersion[] GetPhpVersions(WebVirtualDirectory virtualDir)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                return GetPhpVersions(srvman, virtualDir);
        }

        protected void AddWebisteSettingsOnPhp(WebSite site, string phpIniPath)
        {
            // An existing section is found only by an exact line match on [PATH=ContentPath]; when
            // one is found, DeleteWebisteSettingsOnPhp is called before the new section is
            // appended.
            bool containsIniSectionSite = File.ReadLines(phpIniPath).Any(line => line == $"[PATH={site.ContentPath}]");

            if (containsIniSectionSite)
            {
                DeleteWebisteSettingsOnPhp(site);
            }

            // Example: the base D:\data\ gives D:\data\sessions and D:\data\errors, and a base
            // without a trailing backslash gets one inserted. The errors path is a folder, and
            // php_errors.log is placed inside it.
            string siteSessionsPath = site.PhpSessionsAndErrorPath + (site.PhpSessionsAndErrorPath.EndsWith('\\') ? "sessions" : "\\sessions");
            string siteErrorsPath = site.PhpSessionsAndErrorPath + (site.PhpSessionsAndErrorPath.EndsWith('\\') ? "errors" : "\\errors");

            using (StreamWriter w = File.AppendText(phpIniPath))
            {
                // The header is written even when neither flag is set, which leaves an empty
                // section.
                w.WriteLine($"[PATH={site.ContentPath}]");
                if (site.EnableSiteLevelPhpSessions)
                {
                    w.WriteLine($"session.save_path={siteSessionsPath}");
                }
                if (site.EnableSiteLevelPhpErrorLogs)
                {
                    w.WriteLine($"error_log={siteErrorsPath}\\php_errors.log");
                }
            }
        }
    }
}
