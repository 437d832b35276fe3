using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Web.Administration;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Core.Providers.Web.IIs
{
    /// <summary>
    /// Secured folders of a site, kept as the SecureFolders module reads them: in the site's content folder, the users
    /// file (the service's ProtectedUsersFile, ".htpasswd" by default; "name:{SHA}hash" lines) and the groups file
    /// (ProtectedGroupsFile, ".htgroup"; "group: user user" lines); in each protected folder, an ".htaccess" file
    /// with its title and the users and groups it lets in. Also the folder rights the site's account is granted.
    /// </summary>
    public partial class IIs10
    {
        private const string SecureFoldersModuleName = "SecureFolders";
        private const string FolderAccessFile = ".htaccess";

        private string UsersFileName => Path.GetFileName(ProviderSettings["ProtectedUsersFile"] is { Length: > 0 } name ? name : ".htpasswd");

        private string GroupsFileName => Path.GetFileName(ProviderSettings["ProtectedGroupsFile"] is { Length: > 0 } name ? name : ".htgroup");

        #region Folder rights

        /// <summary>
        /// Grants the account of the site's pool the permission on the folder and what it holds; off Windows, the
        /// folder's mode gets the matching rights for other users (read and list; with write or modify, also write).
        /// </summary>
        public void GrantWebSiteAccessNTFS(string path, string siteId, NTFSPermission permission)
        {
            string account;
            using (var srvman = webObjectsSvc.GetServerManager())
                account = PoolAccount(SitePool(srvman, siteId));
            var folder = new DirectoryInfo(LocalPath(path));
            if (!folder.Exists)
                throw new DirectoryNotFoundException($"Folder '{path}' is not found.");
            if (!OperatingSystem.IsWindows())
            {
                AddUnixMode(folder.FullName, permission == NTFSPermission.Read
                    ? UnixFileMode.OtherRead | UnixFileMode.OtherExecute
                    : UnixFileMode.OtherRead | UnixFileMode.OtherExecute | UnixFileMode.OtherWrite);
                return;
            }
            var rights = permission switch
            {
                NTFSPermission.Write => FileSystemRights.Write | FileSystemRights.ReadAndExecute,
                NTFSPermission.Modify => FileSystemRights.Modify,
                _ => FileSystemRights.ReadAndExecute
            };
            var acl = folder.GetAccessControl();
            acl.AddAccessRule(new FileSystemAccessRule(account, rights,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
            folder.SetAccessControl(acl);
        }

        /// <summary>Adds the permission's mode bits to the folder's mode (the site must exist).</summary>
        public void GrantWebSiteAccessUnix(string path, string siteId, UnixPermission permission)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
                FindSite(srvman, siteId);
            var folder = LocalPath(path);
            if (!Directory.Exists(folder))
                throw new DirectoryNotFoundException($"Folder '{path}' is not found.");
            AddUnixMode(folder, (UnixFileMode)(int)permission);
        }

        private static void AddUnixMode(string folder, UnixFileMode mode)
        {
            File.SetUnixFileMode(folder, File.GetUnixFileMode(folder) | mode);
        }

        #endregion

        #region Secured folders

        private static ConfigurationElement SecuredFoldersModule(ServerManager srvman, string siteId) =>
            srvman.GetWebConfiguration(siteId, "/").GetSection("system.webServer/modules").GetCollection()
                .FirstOrDefault(m => string.Equals(m["name"]?.ToString(), SecureFoldersModuleName, StringComparison.OrdinalIgnoreCase));

        /// <summary>The site's content folder on this host.</summary>
        private string SiteRoot(string siteId)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                var path = FindSite(srvman, siteId).Applications["/"]?.VirtualDirectories["/"]?.PhysicalPath;
                if (string.IsNullOrEmpty(path))
                    throw new InvalidOperationException($"Web site '{siteId}' has no content folder.");
                return LocalPath(path);
            }
        }

        /// <summary>The folder's path relative to the site ("/" for its root, "/a/b" below); ".." is refused.</summary>
        private static string FolderKey(string folderPath)
        {
            var parts = (folderPath ?? string.Empty).Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Any(p => p == ".." || p == "."))
                throw new ArgumentException($"'{folderPath}' is not a folder of the site.");
            return "/" + string.Join("/", parts);
        }

        private static string FolderOnDisk(string root, string key) =>
            key == "/" ? root : Path.Combine(root, key.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));

        /// <summary>Registers the SecureFolders module on the site and makes its users and groups files.</summary>
        public void InstallSecuredFolders(string siteId)
        {
            var root = SiteRoot(siteId);
            Directory.CreateDirectory(root);
            foreach (var file in new[] { UsersFileName, GroupsFileName }.Select(f => Path.Combine(root, f)).Where(f => !File.Exists(f)))
                File.WriteAllText(file, string.Empty);
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                if (SecuredFoldersModule(srvman, siteId) == null)
                {
                    var modules = srvman.GetWebConfiguration(siteId, "/").GetSection("system.webServer/modules").GetCollection();
                    var module = modules.CreateElement("add");
                    module["name"] = SecureFoldersModuleName;
                    module["type"] = ProviderSettings["SecureFoldersModuleAssembly"] ?? string.Empty;
                    modules.Add(module);
                }
                srvman.CommitChanges();
            }
        }

        /// <summary>Takes the module off the site; the users, groups and folder files stay for a later install.</summary>
        public void UninstallSecuredFolders(string siteId)
        {
            using (var srvman = webObjectsSvc.GetServerManager())
            {
                FindSite(srvman, siteId);
                var modules = srvman.GetWebConfiguration(siteId, "/").GetSection("system.webServer/modules").GetCollection();
                var module = SecuredFoldersModule(srvman, siteId);
                if (module != null)
                    modules.Remove(module);
                srvman.CommitChanges();
            }
        }

        private static WebFolder ReadFolder(string root, string accessFile)
        {
            var relative = Path.GetRelativePath(root, Path.GetDirectoryName(accessFile)!);
            var folder = new WebFolder { Path = relative == "." ? "/" : FolderKey(relative) };
            foreach (var line in File.ReadAllLines(accessFile).Select(l => l.Trim()))
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 1 && words[0].Equals("AuthName", StringComparison.OrdinalIgnoreCase))
                    folder.Title = line.Substring(words[0].Length).Trim().Trim('"');
                else if (words.Length > 1 && words[0].Equals("Require", StringComparison.OrdinalIgnoreCase) && words[1].Equals("user", StringComparison.OrdinalIgnoreCase))
                    folder.Users.AddRange(words.Skip(2));
                else if (words.Length > 1 && words[0].Equals("Require", StringComparison.OrdinalIgnoreCase) && words[1].Equals("group", StringComparison.OrdinalIgnoreCase))
                    folder.Groups.AddRange(words.Skip(2));
            }
            return folder;
        }

        private void WriteFolder(string root, WebFolder folder)
        {
            var dir = FolderOnDisk(root, FolderKey(folder.Path));
            Directory.CreateDirectory(dir);
            var lines = new List<string>
            {
                $"AuthName \"{(folder.Title ?? string.Empty).Replace("\"", string.Empty)}\"",
                "AuthType Basic",
                $"AuthUserFile {UsersFileName}",
                $"AuthGroupFile {GroupsFileName}",
            };
            var users = (folder.Users ?? []).Where(u => !string.IsNullOrWhiteSpace(u)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            var groups = (folder.Groups ?? []).Where(g => !string.IsNullOrWhiteSpace(g)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            if (users.Count > 0)
                lines.Add("Require user " + string.Join(" ", users));
            if (groups.Count > 0)
                lines.Add("Require group " + string.Join(" ", groups));
            File.WriteAllLines(Path.Combine(dir, FolderAccessFile), lines);
        }

        private static IEnumerable<string> AccessFiles(string root) =>
            Directory.Exists(root) ? Directory.EnumerateFiles(root, FolderAccessFile, SearchOption.AllDirectories) : [];

        public WebFolder[] GetFolders(string siteId)
        {
            var root = SiteRoot(siteId);
            return AccessFiles(root).Select(f => ReadFolder(root, f)).OrderBy(f => f.Path, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        /// <summary>The protected folder; null where the folder is not protected.</summary>
        public WebFolder GetFolder(string siteId, string folderPath)
        {
            var root = SiteRoot(siteId);
            var file = Path.Combine(FolderOnDisk(root, FolderKey(folderPath)), FolderAccessFile);
            return File.Exists(file) ? ReadFolder(root, file) : null;
        }

        /// <summary>Protects the folder (made where missing) with its title, users and groups.</summary>
        public void UpdateFolder(string siteId, WebFolder folder)
        {
            if (folder == null)
                throw new ArgumentNullException(nameof(folder));
            WriteFolder(SiteRoot(siteId), folder);
        }

        /// <summary>Lifts the folder's protection; the folder and its content stay.</summary>
        public void DeleteFolder(string siteId, string folderPath)
        {
            var file = Path.Combine(FolderOnDisk(SiteRoot(siteId), FolderKey(folderPath)), FolderAccessFile);
            if (!File.Exists(file))
                throw new InvalidOperationException($"Folder '{folderPath}' of web site '{siteId}' is not protected.");
            File.Delete(file);
        }

        #endregion

        #region Users and groups

        /// <summary>The "name: rest" lines of a users or groups file, by name, in file order.</summary>
        private static List<KeyValuePair<string, string>> ReadEntries(string file) =>
            !File.Exists(file) ? new()
            : File.ReadAllLines(file).Where(l => l.Contains(':'))
                .Select(l => new KeyValuePair<string, string>(l.Substring(0, l.IndexOf(':')).Trim(), l.Substring(l.IndexOf(':') + 1).Trim()))
                .Where(e => e.Key.Length > 0).ToList();

        private static void WriteEntries(string file, IEnumerable<KeyValuePair<string, string>> entries, string separator) =>
            File.WriteAllLines(file, entries.Select(e => e.Key + separator + e.Value));

        private static string[] Members(string value) => value.Split(' ', StringSplitOptions.RemoveEmptyEntries);

        private static void DemandName(string name, string what)
        {
            if (string.IsNullOrWhiteSpace(name) || name.Any(c => c == ':' || char.IsWhiteSpace(c)))
                throw new ArgumentException($"'{name}' is not a valid {what} name.");
        }

        /// <summary>Apache's {SHA} form of a password: the base64 of its SHA-1 hash.</summary>
        private static string HashPassword(string password) =>
            "{SHA}" + Convert.ToBase64String(SHA1.HashData(Encoding.UTF8.GetBytes(password)));

        public WebUser[] GetUsers(string siteId)
        {
            var root = SiteRoot(siteId);
            var groups = ReadEntries(Path.Combine(root, GroupsFileName));
            return ReadEntries(Path.Combine(root, UsersFileName)).Select(u => new WebUser
            {
                Name = u.Key,
                Groups = groups.Where(g => Members(g.Value).Contains(u.Key, StringComparer.OrdinalIgnoreCase)).Select(g => g.Key).ToList(),
            }).ToArray();
        }

        /// <summary>The user with the groups it is in (never its password); null where there is none.</summary>
        public WebUser GetUser(string siteId, string userName) =>
            GetUsers(siteId).FirstOrDefault(u => string.Equals(u.Name, userName, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Adds or changes the user: its password (kept where UseExistingPassword is set; a new user needs one) and
        /// its groups, which are made where missing.
        /// </summary>
        public void UpdateUser(string siteId, WebUser user)
        {
            DemandName(user?.Name, "user");
            var root = SiteRoot(siteId);
            var usersFile = Path.Combine(root, UsersFileName);
            var users = ReadEntries(usersFile);
            var index = users.FindIndex(u => string.Equals(u.Key, user.Name, StringComparison.OrdinalIgnoreCase));
            if (index < 0 || !user.UseExistingPassword)
            {
                if (string.IsNullOrEmpty(user.Password))
                    throw new ArgumentException($"User '{user.Name}' needs a password.");
                if (index >= 0)
                    users[index] = new(users[index].Key, HashPassword(user.Password));
                else
                    users.Add(new(user.Name, HashPassword(user.Password)));
            }
            WriteEntries(usersFile, users, ":");

            var groupsFile = Path.Combine(root, GroupsFileName);
            var wanted = (user.Groups ?? []).Where(g => !string.IsNullOrWhiteSpace(g)).ToList();
            wanted.ForEach(g => DemandName(g, "group"));
            var groups = ReadEntries(groupsFile);
            foreach (var name in wanted.Where(w => !groups.Any(g => string.Equals(g.Key, w, StringComparison.OrdinalIgnoreCase))))
                groups.Add(new(name, string.Empty));
            groups = groups.Select(g =>
            {
                var members = Members(g.Value).Where(m => !string.Equals(m, user.Name, StringComparison.OrdinalIgnoreCase)).ToList();
                if (wanted.Contains(g.Key, StringComparer.OrdinalIgnoreCase))
                    members.Add(user.Name);
                return new KeyValuePair<string, string>(g.Key, string.Join(" ", members));
            }).ToList();
            WriteEntries(groupsFile, groups, ": ");
        }

        /// <summary>Removes the user from the users file, its groups and the folders that name it.</summary>
        public void DeleteUser(string siteId, string userName)
        {
            var root = SiteRoot(siteId);
            var usersFile = Path.Combine(root, UsersFileName);
            var users = ReadEntries(usersFile);
            if (users.RemoveAll(u => string.Equals(u.Key, userName, StringComparison.OrdinalIgnoreCase)) == 0)
                throw new InvalidOperationException($"Web site '{siteId}' has no user '{userName}'.");
            WriteEntries(usersFile, users, ":");
            var groupsFile = Path.Combine(root, GroupsFileName);
            WriteEntries(groupsFile, ReadEntries(groupsFile).Select(g => new KeyValuePair<string, string>(g.Key,
                string.Join(" ", Members(g.Value).Where(m => !string.Equals(m, userName, StringComparison.OrdinalIgnoreCase))))), ": ");
            foreach (var folder in GetFolders(siteId).Where(f => f.Users.RemoveAll(u => string.Equals(u, userName, StringComparison.OrdinalIgnoreCase)) > 0))
                WriteFolder(root, folder);
        }

        public WebGroup[] GetGroups(string siteId) =>
            ReadEntries(Path.Combine(SiteRoot(siteId), GroupsFileName))
                .Select(g => new WebGroup { Name = g.Key, Users = Members(g.Value).ToList() }).ToArray();

        /// <summary>The group with its users; null where there is none.</summary>
        public WebGroup GetGroup(string siteId, string groupName) =>
            GetGroups(siteId).FirstOrDefault(g => string.Equals(g.Name, groupName, StringComparison.OrdinalIgnoreCase));

        /// <summary>Adds or changes the group; its members are the listed users that the site has.</summary>
        public void UpdateGroup(string siteId, WebGroup group)
        {
            DemandName(group?.Name, "group");
            var root = SiteRoot(siteId);
            var known = ReadEntries(Path.Combine(root, UsersFileName)).Select(u => u.Key).ToList();
            var members = string.Join(" ", (group.Users ?? []).Where(u => known.Contains(u, StringComparer.OrdinalIgnoreCase)).Distinct(StringComparer.OrdinalIgnoreCase));
            var groupsFile = Path.Combine(root, GroupsFileName);
            var groups = ReadEntries(groupsFile);
            var index = groups.FindIndex(g => string.Equals(g.Key, group.Name, StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
                groups[index] = new(groups[index].Key, members);
            else
                groups.Add(new(group.Name, members));
            WriteEntries(groupsFile, groups, ": ");
        }

        /// <summary>Removes the group from the groups file and from the folders that name it; its users stay.</summary>
        public void DeleteGroup(string siteId, string groupName)
        {
            var root = SiteRoot(siteId);
            var groupsFile = Path.Combine(root, GroupsFileName);
            var groups = ReadEntries(groupsFile);
            if (groups.RemoveAll(g => string.Equals(g.Key, groupName, StringComparison.OrdinalIgnoreCase)) == 0)
                throw new InvalidOperationException($"Web site '{siteId}' has no group '{groupName}'.");
            WriteEntries(groupsFile, groups, ": ");
            foreach (var folder in GetFolders(siteId).Where(f => f.Groups.RemoveAll(g => string.Equals(g, groupName, StringComparison.OrdinalIgnoreCase)) > 0))
                WriteFolder(root, folder);
        }

        #endregion
    }
}
