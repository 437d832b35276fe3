using System.IO;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Principal;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Base.Utilities
{
    /// <summary>
    /// NTFS permissions of single accounts on folders (local or UNC paths). Accounts are resolved by
    /// name (DOMAIN\Name or Name) through the server's own account lookup, which sees the domain's
    /// accounts on a domain member, so the OUs need not be searched.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static partial class SecurityUtils
    {
        /// <summary>
        /// The rights an NTFSPermission stands for: Read lists and reads, Write creates and changes,
        /// Modify both and deletes.
        /// </summary>
        public static FileSystemRights ToFileSystemRights(NTFSPermission permission)
        {
            return permission switch
            {
                NTFSPermission.Read => FileSystemRights.ReadAndExecute,
                NTFSPermission.Write => FileSystemRights.Write | FileSystemRights.ReadAndExecute,
                NTFSPermission.Modify => FileSystemRights.Modify,
                _ => throw new ArgumentOutOfRangeException(nameof(permission), permission, null)
            };
        }

        /// <summary>
        /// True when an Allow rule of the folder (own or inherited) names the principal, given as
        /// DOMAIN\Name or as Name alone.
        /// </summary>
        public static bool IsUserHasNtfsPermissionsOnFolder(string path, string principalName)
        {
            var security = new DirectoryInfo(path).GetAccessControl(AccessControlSections.Access);

            return security.GetAccessRules(true, true, typeof(NTAccount))
                .Cast<FileSystemAccessRule>()
                .Any(rule => rule.AccessControlType == AccessControlType.Allow && IsAccount(rule.IdentityReference.Value, principalName));
        }

        /// <summary>
        /// Gives the account the rights on the folder, for the folder, its subfolders and files.
        /// Without inheritParentPermissions the folder stops inheriting (keeping copies of the
        /// inherited rules); with resetChildPermissions the children drop their own rules and inherit.
        /// </summary>
        public static void GrantNtfsPermissions(string path, string accountName, NTFSPermission permissions,
            bool inheritParentPermissions, bool resetChildPermissions, RemoteServerSettings serverSettings,
            string usersOU, string groupsOU)
        {
            var folder = new DirectoryInfo(path);
            var security = folder.GetAccessControl(AccessControlSections.Access);
            var account = new NTAccount(accountName);

            security.PurgeAccessRules(account);
            security.AddAccessRule(new FileSystemAccessRule(account, ToFileSystemRights(permissions),
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
            security.SetAccessRuleProtection(!inheritParentPermissions, true);
            folder.SetAccessControl(security);

            if (resetChildPermissions)
                ResetChildPermissions(folder);
        }

        /// <summary>
        /// Takes every own Allow and Deny rule of the account off the folder; inherited rules stay.
        /// </summary>
        public static void RemoveNtfsPermissions(string path, string accountName, RemoteServerSettings serverSettings,
            string usersOU, string groupsOU)
        {
            var folder = new DirectoryInfo(path);
            var security = folder.GetAccessControl(AccessControlSections.Access);

            security.PurgeAccessRules(new NTAccount(accountName));
            folder.SetAccessControl(security);
        }

        /// <summary>
        /// Makes every file and folder below the folder drop its own rules and inherit from its parent.
        /// </summary>
        public static void ResetChildPermissions(DirectoryInfo folder)
        {
            foreach (var entry in folder.EnumerateFileSystemInfos("*", SearchOption.AllDirectories))
            {
                FileSystemSecurity security = entry is DirectoryInfo dir
                    ? dir.GetAccessControl(AccessControlSections.Access)
                    : ((FileInfo)entry).GetAccessControl(AccessControlSections.Access);

                foreach (FileSystemAccessRule rule in security.GetAccessRules(true, false, typeof(SecurityIdentifier)))
                    security.RemoveAccessRuleSpecific(rule);
                security.SetAccessRuleProtection(false, false);

                if (entry is DirectoryInfo d)
                    d.SetAccessControl((DirectorySecurity)security);
                else
                    ((FileInfo)entry).SetAccessControl((FileSecurity)security);
            }
        }

        /// <summary>
        /// True when the rule's account (DOMAIN\Name) is the given one, with or without its domain,
        /// ignoring case.
        /// </summary>
        public static bool IsAccount(string ruleAccount, string accountName)
        {
            if (string.IsNullOrEmpty(ruleAccount) || string.IsNullOrEmpty(accountName))
                return false;

            if (string.Equals(ruleAccount, accountName, StringComparison.OrdinalIgnoreCase))
                return true;

            // Only a name without domain matches the name part of a DOMAIN\Name rule.
            var slash = ruleAccount.LastIndexOf('\\');
            return !accountName.Contains('\\') && slash >= 0 &&
                   string.Equals(ruleAccount.Substring(slash + 1), accountName, StringComparison.OrdinalIgnoreCase);
        }
    }
}
