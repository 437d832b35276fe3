using System.Security.AccessControl;
using System.Security.Principal;
using TalleRex.Base.Utilities;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.OS;

namespace TalleRex.Core.Providers.HostedSolution.ElraLia
{
    public partial class Windows2012
    {
        #region NTFS permissions

        private const InheritanceFlags FolderAndChildren = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;

        /// <summary>
        /// The NTFS permission a user's flags ask for: Read and Write give Modify, one alone gives
        /// itself, none gives null (no rule).
        /// </summary>
        public static NTFSPermission? GetNtfsPermission(UserPermission user)
        {
            if (user.Read && user.Write)
                return NTFSPermission.Modify;
            if (user.Write)
                return NTFSPermission.Write;
            if (user.Read)
                return NTFSPermission.Read;
            return null;
        }

        private DirectorySecurity GetFolderSecurity(string path, AccessControlSections sections = AccessControlSections.Access)
        {
            return new DirectoryInfo(GetServerPath(path)).GetAccessControl(sections);
        }

        private static IEnumerable<FileSystemAccessRule> GetAllowRules(DirectorySecurity security)
        {
            return security.GetAccessRules(true, true, typeof(NTAccount))
                .Cast<FileSystemAccessRule>()
                .Where(r => r.AccessControlType == AccessControlType.Allow);
        }

        /// <summary>
        /// Every account with an Allow rule on the folder (own or inherited), one entry each, reading
        /// when a rule lets it read data and writing when one lets it write data.
        /// </summary>
        public List<UserPermission> GetFolderNtfsPermissionsList(string path)
        {
            return GetAllowRules(GetFolderSecurity(path))
                .GroupBy(r => r.IdentityReference.Value, StringComparer.OrdinalIgnoreCase)
                .Select(g => new UserPermission
                {
                    AccountName = g.Key,
                    DisplayName = g.Key,
                    Read = g.Any(r => r.FileSystemRights.HasFlag(FileSystemRights.ReadData)),
                    Write = g.Any(r => r.FileSystemRights.HasFlag(FileSystemRights.WriteData))
                })
                .ToList();
        }

        /// <summary>
        /// The given accounts with Read and Write set from the folder's Allow rules; an account
        /// without a rule has both false.
        /// </summary>
        public UserPermission[] GetGroupNtfsPermissions(string path, UserPermission[] users, RemoteServerSettings serverSettings,
            string usersOU, string groupsOU)
        {
            var rules = GetAllowRules(GetFolderSecurity(path)).ToList();

            foreach (var user in users ?? Array.Empty<UserPermission>())
            {
                var own = rules.Where(r => SecurityUtils.IsAccount(r.IdentityReference.Value, user.AccountName)).ToList();
                user.Read = own.Any(r => r.FileSystemRights.HasFlag(FileSystemRights.ReadData));
                user.Write = own.Any(r => r.FileSystemRights.HasFlag(FileSystemRights.WriteData));
            }

            return users;
        }

        /// <summary>
        /// Replaces each account's own rules on the folder by one rule for its flags (none when both
        /// are off), for the folder, subfolders and files. isProtected stops inheriting from the
        /// parent, keeping copies of the inherited rules when preserveInheritance. An account that
        /// can't be set gives an error line and the others are still set.
        /// </summary>
        public string[] GrantGroupNtfsPermissions(string path, UserPermission[] users, bool resetChildPermissions,
            RemoteServerSettings serverSettings, string usersOU, string groupsOU, bool isProtected, bool preserveInheritance)
        {
            return ChangeNtfsPermissions(path, users, resetChildPermissions, isProtected, preserveInheritance, (security, user) =>
            {
                var account = new NTAccount(user.AccountName);
                security.PurgeAccessRules(account);

                var permission = GetNtfsPermission(user);
                if (permission != null)
                {
                    security.AddAccessRule(new FileSystemAccessRule(account, SecurityUtils.ToFileSystemRights(permission.Value),
                        FolderAndChildren, PropagationFlags.None, AccessControlType.Allow));
                }
            });
        }

        /// <summary>
        /// Takes the accounts' own rules off the folder; protection and errors as in GrantGroupNtfsPermissions.
        /// </summary>
        public string[] RemoveNtfsPermissions(string path, UserPermission[] users, bool resetChildPermissions,
            RemoteServerSettings serverSettings, string usersOU, string groupsOU, bool isProtected, bool preserveInheritance)
        {
            return ChangeNtfsPermissions(path, users, resetChildPermissions, isProtected, preserveInheritance,
                (security, user) => security.PurgeAccessRules(new NTAccount(user.AccountName)));
        }

        private string[] ChangeNtfsPermissions(string path, UserPermission[] users, bool resetChildPermissions,
            bool isProtected, bool preserveInheritance, Action<DirectorySecurity, UserPermission> change)
        {
            var folder = new DirectoryInfo(GetServerPath(path));
            var security = folder.GetAccessControl(AccessControlSections.Access);
            var errors = new List<string>();

            security.SetAccessRuleProtection(isProtected, preserveInheritance);

            foreach (var user in users ?? Array.Empty<UserPermission>())
            {
                try
                {
                    change(security, user);
                }
                catch (Exception ex)
                {
                    errors.Add($"{user.AccountName}: {ex.Message}");
                }
            }

            folder.SetAccessControl(security);

            if (resetChildPermissions)
                SecurityUtils.ResetChildPermissions(folder);

            return errors.ToArray();
        }

        /// <summary>
        /// Drops the folder's own rules so it only inherits from its parent; with
        /// resetChildPermissions everything below it does the same.
        /// </summary>
        public void ResetNtfsPermissions(string path, bool resetChildPermissions)
        {
            var folder = new DirectoryInfo(GetServerPath(path));
            var security = folder.GetAccessControl(AccessControlSections.Access);

            foreach (FileSystemAccessRule rule in security.GetAccessRules(true, false, typeof(SecurityIdentifier)))
                security.RemoveAccessRuleSpecific(rule);
            security.SetAccessRuleProtection(false, false);
            folder.SetAccessControl(security);

            if (resetChildPermissions)
                SecurityUtils.ResetChildPermissions(folder);
        }

        public virtual UserPermission[] GetGroupPermissions(string path, UserPermission[] users, string usersOU)
        {
            return GetGroupNtfsPermissions(path, users, ServerSettings, usersOU, null);
        }

        public virtual void GrantGroupPermissions(string path, UserPermission[] users, string usersOU, bool resetChildPermissions)
        {
            GrantGroupNtfsPermissions(path, users, resetChildPermissions, ServerSettings, usersOU, null, false, true);
        }

        #endregion

        #region Audit rules

        /// <summary>The audit (SACL) rules of the folder, own and inherited.</summary>
        public FileAuditRule[] GetAuditRules(string path)
        {
            return GetFolderSecurity(path, AccessControlSections.Audit)
                .GetAuditRules(true, true, typeof(NTAccount))
                .Cast<FileSystemAuditRule>()
                .Select(r => new FileAuditRule
                {
                    AccountName = r.IdentityReference.Value,
                    FileSystemRights = r.FileSystemRights.ToString(),
                    AuditFlags = r.AuditFlags.ToString()
                })
                .ToArray();
        }

        /// <summary>
        /// Adds each rule (for the folder, subfolders and files) that the folder doesn't have yet
        /// with the same account, rights and flags; isProtected stops inheriting audit rules,
        /// keeping copies of them when preserveInheritance.
        /// </summary>
        public void AddAuditRulesIfNotExists(string path, FileAuditRule[] fileAuditRules, bool isProtected, bool preserveInheritance)
        {
            var folder = new DirectoryInfo(GetServerPath(path));
            var security = folder.GetAccessControl(AccessControlSections.Audit);
            var existing = GetAuditRules(path);

            foreach (var rule in fileAuditRules ?? Array.Empty<FileAuditRule>())
            {
                var rights = Enum.Parse<FileSystemRights>(rule.FileSystemRights, true);
                var flags = Enum.Parse<AuditFlags>(rule.AuditFlags, true);

                if (existing.Any(e => SecurityUtils.IsAccount(e.AccountName, rule.AccountName) &&
                                      Enum.Parse<FileSystemRights>(e.FileSystemRights, true) == rights &&
                                      Enum.Parse<AuditFlags>(e.AuditFlags, true) == flags))
                    continue;

                security.AddAuditRule(new FileSystemAuditRule(new NTAccount(rule.AccountName), rights, FolderAndChildren, PropagationFlags.None, flags));
            }

            security.SetAuditRuleProtection(isProtected, preserveInheritance);
            folder.SetAccessControl(security);
        }

        #endregion
    }
}
