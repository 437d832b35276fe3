/*
 * Reads values from the LocalMachine registry key IISModulesRegistryKey and edits a site's
 * web.config in place to add or remove one module registration. One editor keeps a
 * semicolon-separated hostingStartupAssemblies list on the aspNetCore element, and the other keeps
 * an add entry under system.webServer/modules. Each editor loads the whole file with XmlDocument,
 * saves it back to the same path, and does nothing when the file is missing. IsSiteLegacyFramework
 * reads ServerManager configuration to tell whether a site's root application pool runs a v2.0 or
 * v4.0 managed runtime.
 */
using Microsoft.Web.Administration;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace TalleRex.Core.Providers.Web.IIs
{
    public partial class IIs10
    {
        /// <summary>
        /// OpenSubKey returns null for a missing key, so the null-conditional gives false; the
        /// module counts as installed only when the key holds a Version value.
        /// </summary>
        private static bool IsSecureFoldersModuleInstalled()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(IISModulesRegistryKey))
                return key?.GetValue("Version") != null;
        }

        /// <summary>
        /// A missing key, an absent value or a value that is not a string all come back as an empty
        /// string.
        /// </summary>
        private static string GetIISModulesRegistryValue(string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(IISModulesRegistryKey))
                return key?.GetValue(name) as string ?? string.Empty;
        }

        private static void UpdateHostingStartupAssemblies(string webConfigPath, bool add)
        {
            // A missing file, or one without an aspNetCore element, is left as it is and is not
            // saved.
            if (!File.Exists(webConfigPath)) return;
            var doc = new XmlDocument();
            doc.Load(webConfigPath);
            if (doc.SelectSingleNode("/configuration/system.webServer/aspNetCore") is not XmlElement aspNetCore)
                return;
            if (add)
            {
                // Example: "A;B" becomes "A;B;Name". An absent attribute reads as empty and splits
                // to nothing, so it becomes just the name. Entries are trimmed before comparing,
                // so " Name" already counts as present.
                var assemblies = aspNetCore.GetAttribute("hostingStartupAssemblies").Split(';', global::System.StringSplitOptions.RemoveEmptyEntries);
                if (!assemblies.Any(x => x.Trim().Equals(HostingStartupAssemblyName, global::System.StringComparison.OrdinalIgnoreCase)))
                    aspNetCore.SetAttribute("hostingStartupAssemblies", string.Join(";", assemblies.Append(HostingStartupAssemblyName)));
            }
            else
            {
                var remaining = aspNetCore.GetAttribute("hostingStartupAssemblies").Split(';', global::System.StringSplitOptions.RemoveEmptyEntries)
                    .Where(x => !x.Trim().Equals(HostingStartupAssemblyName, global::System.StringComparison.OrdinalIgnoreCase)).ToArray();
                // Example: "A;Name" becomes "A"; when the name was the only entry, the attribute
                // is removed rather than left empty.
                if (remaining.Length == 0) aspNetCore.RemoveAttribute("hostingStartupAssemblies");
                else aspNetCore.SetAttribute("hostingStartupAssemblies", string.Join(";", remaining));
            }
            doc.Save(webConfigPath);
        }

        private static bool IsSiteLegacyFramework(ServerManager srvman, string siteId)
        {
            // siteId is compared with site names, ignoring case. An unknown site, a missing root
            // application or an empty pool name gives false, and so does any runtime other than
            // v2.0 or v4.0, including an empty one.
            var site = srvman.Sites.FirstOrDefault(s => string.Equals(s.Name, siteId, global::System.StringComparison.OrdinalIgnoreCase));
            if (site == null) return false;
            var appPoolName = site.Applications["/"]?.ApplicationPoolName;
            if (string.IsNullOrEmpty(appPoolName)) return false;
            var runtimeVersion = srvman.ApplicationPools[appPoolName]?.ManagedRuntimeVersion;
            return runtimeVersion == "v2.0" || runtimeVersion == "v4.0";
        }

        private static void UpdateLegacyModuleRegistration(string webConfigPath, bool add)
        {
            if (!File.Exists(webConfigPath)) return;
            var doc = new XmlDocument();
            doc.Load(webConfigPath);
            // Missing configuration, system.webServer and modules elements are created on the way
            // down, so the saved file gains them even when the call only removes an entry.
            var root = (XmlElement)(doc.SelectSingleNode("/configuration")
                ?? doc.AppendChild(doc.CreateElement("configuration")));
            var webServer = (XmlElement)(root.SelectSingleNode("system.webServer")
                ?? root.AppendChild(doc.CreateElement("system.webServer"))!);
            var modules = (XmlElement)(webServer.SelectSingleNode("modules")
                ?? webServer.AppendChild(doc.CreateElement("modules"))!);
            var existing = modules.SelectSingleNode("add[@name='SecureFolders']") as XmlElement;
            if (add)
            {
                // Adding is idempotent: an entry already found under the name SecureFolders is
                // kept unchanged.
                if (existing is null)
                {
                    var el = doc.CreateElement("add");
                    el.SetAttribute("name", LegacyModuleName);
                    el.SetAttribute("type", LegacyModuleType);
                    modules.AppendChild(el);
                }
            }
            else if (existing is not null)
            {
                existing.ParentNode?.RemoveChild(existing);
            }
            doc.Save(webConfigPath);
        }
    }
}
