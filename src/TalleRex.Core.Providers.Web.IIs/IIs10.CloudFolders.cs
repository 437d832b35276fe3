using Microsoft.Web.Administration;
using TalleRex.Providers.Base.HostedSolution.CynedexCloudFolders;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Core.Providers.Web.IIs
{
    /// <summary>
    /// Cloud folders (provider CynedexCloudFolders): an organization's folder is the path "/organization/folder" of
    /// the WebDAV site that the storage domain names, its files on this machine's file system. The folder's WebDAV
    /// access rules are the WebDAV authoring rules of that path (location "site/organization/folder"): one rule
    /// per entry, its users and roles comma-separated, read access, or read and write.
    /// </summary>
    public partial class IIs10 : ICynedexCloudFolders
    {
        private const string AuthoringRulesSection = "system.webServer/webdav/authoringRules";
        private const string ReadAccess = "Read, Source";
        private const string WriteAccess = "Read, Write, Source";

        private static string FolderLocation(string storageDomain, string organizationId, string folder) =>
            $"{storageDomain}/{organizationId}/{folder}".Replace('\\', '/').Trim('/');

        public bool SetFolderWebDavRules(string organizationId, string folder, string storageDomain, WebDavFolderRule[] rules)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                if (string.IsNullOrEmpty(storageDomain) || srvman.Sites[storageDomain] == null)
                    return false;
                var config = srvman.GetApplicationHostConfiguration();
                var location = FolderLocation(storageDomain, organizationId, folder);
                config.RemoveLocationPath(location);
                var collection = config.GetSection(AuthoringRulesSection, location).GetCollection();
                foreach (var rule in (rules ?? []).Where(r => r.Users.Count + r.Roles.Count > 0))
                {
                    var add = collection.CreateElement("add");
                    add["users"] = string.Join(",", rule.Users);
                    add["roles"] = string.Join(",", rule.Roles);
                    add["path"] = "*";
                    add["access"] = rule.Write ? WriteAccess : ReadAccess;
                    collection.Add(add);
                }
                srvman.CommitChanges();
                return true;
            }
        }

        /// <summary>The folder's rules as set; none when the site or the folder has none.</summary>
        public WebDavFolderRule[] GetFolderWebDavRules(string organizationId, string folder, string storageDomain)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var config = srvman.GetApplicationHostConfiguration();
                var location = FolderLocation(storageDomain, organizationId, folder);
                if (!config.GetLocationPaths().Contains(location, StringComparer.OrdinalIgnoreCase))
                    return [];
                return config.GetSection(AuthoringRulesSection, location).GetCollection().Select(add => new WebDavFolderRule
                {
                    Users = Names(add["users"]),
                    Roles = Names(add["roles"]),
                    Write = add["access"] is string access && access.Split(',').Any(a => a.Trim().Equals("Write", StringComparison.OrdinalIgnoreCase)),
                }).ToArray();
            }
        }

        private static List<string> Names(object value) =>
            (value as string ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();

        public void DeleteAllWebDavRules(string organizationId, string folder, string storageDomain)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                srvman.GetApplicationHostConfiguration().RemoveLocationPath(FolderLocation(storageDomain, organizationId, folder));
                srvman.CommitChanges();
            }
        }

        /// <summary>
        /// The folders' quotas are File Server Resource Manager's, a Windows role service: installed when its
        /// service library is in the system folder; never on another system.
        /// </summary>
        public bool CheckFileServicesInstallation() =>
            OperatingSystem.IsWindows() && File.Exists(Path.Combine(Environment.SystemDirectory, "srmsvc.dll"));

        /// <summary>Moves a folder (or a file) to the new path, making the new path's parent where missing.</summary>
        public void MoveFolder(string oldPath, string newPath)
        {
            var from = LocalPath(oldPath);
            var to = LocalPath(newPath);
            if (!Directory.Exists(from) && !File.Exists(from))
                throw new DirectoryNotFoundException($"Folder '{oldPath}' is not found.");
            if (Directory.Exists(to) || File.Exists(to))
                throw new IOException($"'{newPath}' exists already.");
            var parent = Path.GetDirectoryName(to);
            if (!string.IsNullOrEmpty(parent))
                Directory.CreateDirectory(parent);
            Directory.Move(from, to);
        }
    }
}
