/*
 * Models for the user role feature: the role definition with its settings, matching conditions and
 * resource lists, plus previews, merge results and apply results that report settings where roles
 * disagree. A conflict lists, for one field or key, the value each role wants, and RoleNames joins
 * the distinct role names behind those values. Collections start empty, so callers can add to or
 * enumerate them without null checks unless a caller assigns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles
{
    /// <summary>
    /// One role's value for a disputed setting; several of these in UserRoleConflictUi.Values make
    /// up one conflict.
    /// </summary>
    public class UserRoleConflictValueUi
    {
        public int RoleId { get; set; }

        public string RoleName { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// Kind, Field and Key identify the disputed setting, and Values holds one entry per role value
    /// competing for it.
    /// </summary>
    public class UserRoleConflictUi
    {
        public UserRoleSettingKindUi Kind { get; set; }

        public string Field { get; set; }

        public string Key { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// Computed on each read: values from roles A, B and A yield "A, B", an empty list yields
        /// an empty string, and a null Values list makes Select throw.
        /// </summary>
        public string RoleNames => string.Join(", ", Values.Select(v => v.RoleName).Distinct());

        public List<UserRoleConflictValueUi> Values { get; set; } = new List<UserRoleConflictValueUi>();
    }

    /// <summary>
    /// Preview for one account and one role, with IsAssign telling assignment from removal; the
    /// Changes, Kept and Conflicts lists each start empty on a new instance.
    /// </summary>
    public class UserRoleChangePreviewUi
    {
        public int AccountId { get; set; }
        public int RoleId { get; set; }
        public string RoleName { get; set; }
        public bool IsAssign { get; set; }
        public bool IsReadOnlyTenant { get; set; }

        public List<UserRoleChangeUi> Changes { get; set; } = new List<UserRoleChangeUi>();
        public List<UserRoleChangeUi> Kept { get; set; } = new List<UserRoleChangeUi>();
        public List<UserRoleConflictUi> Conflicts { get; set; } = new List<UserRoleConflictUi>();

        public bool ForgetOnly { get; set; }
    }

    /// <summary>
    /// The Applied, Failed and Skipped outcomes are plain text entries, one per item.
    /// </summary>
    public class UserRoleApplyResultUi
    {
        public List<string> Applied { get; set; } = new List<string>();

        public List<string> Failed { get; set; } = new List<string>();

        public List<string> Skipped { get; set; } = new List<string>();

        /// <summary>
        /// Not initialized, so it is null until a caller sets it.
        /// </summary>
        public UserRoleComplianceResultUi Compliance { get; set; }
    }

    /// <summary>
    /// Result of merging the roles in RoleIds into one definition, with any disputed settings
    /// listed in Conflicts.
    /// </summary>
    public class UserRoleMergeResultUi
    {
        public int[] RoleIds { get; set; } = Array.Empty<int>();

        /// <summary>
        /// Starts as a fresh definition, so Merged is non-null on a new instance.
        /// </summary>
        public UserRoleDefinitionUi Merged { get; set; } = new UserRoleDefinitionUi();

        public List<UserRoleConflictUi> Conflicts { get; set; } = new List<UserRoleConflictUi>();

        /// <summary>
        /// Holds one permission per folder, whereas UserRoleDefinitionUi has a single
        /// SharedFoldersPermission string beside its SharedFolders array.
        /// </summary>
        public List<UserRoleFolderPermissionUi> SharedFolderPermissions { get; set; } = new List<UserRoleFolderPermissionUi>();
    }

    public class UserRoleFolderPermissionUi
    {
        public string Folder { get; set; }

        public string Permission { get; set; }
    }

    /// <summary>
    /// One matching rule of a role: a condition type with its value kept as text.
    /// </summary>
    public class UserRoleCondition
    {
        public UserRoleConditionType Type { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// Full set of a role's settings; the same model is embedded in merge results, templates and
    /// template resolve results.
    /// </summary>
    public class UserRoleDefinitionUi
    {
        public const int AutoRecheckMaxUsers = 500;

        public int Id { get; set; }

        [LocRequired]
        public string Name { get; set; }

        public int ServiceLevelId { get; set; }

        public bool IsVip { get; set; }

        public bool SendPasswordRequestToEmail { get; set; }

        public bool SendPasswordRequestToMobile { get; set; }

        public bool PasswordNeverExpired { get; set; }

        public bool UserMustChangePassword { get; set; }

        public bool SavePassword { get; set; }

        public bool AutoRenewPassword { get; set; }

        public bool ExcludeFromInactivityReport { get; set; }

        public bool ExcludeFromMailchimpSyncing { get; set; }

        public bool NewAzureAdUser { get; set; }

        public bool ExcludeFromMfaCompliance { get; set; }

        public bool ExcludeFromMailboxLogonBlocking { get; set; }

        /// <summary>
        /// MailboxType is a raw int in this model, not an enum.
        /// </summary>
        public int MailboxType { get; set; }

        /// <summary>
        /// These ids are nullable, so unset stays distinct from 0, whereas MailboxType has no unset
        /// state.
        /// </summary>
        public int? DeclaimerId { get; set; }

        public int? EmailSignatureId { get; set; }

        public int? ReplySignatureId { get; set; }

        public bool BlockLocalSignatures { get; set; }

        public int? DeviceProfileOverride { get; set; }

        public List<UserRoleCondition> Conditions { get; set; } = new List<UserRoleCondition>();

        /// <summary>
        /// True when Conditions is null or empty; the null test runs first, so a null list yields
        /// true instead of throwing.
        /// </summary>
        public bool IsManualOnly => Conditions == null || Conditions.Count == 0;

        /// <summary>
        /// The string and int arrays below all start as shared Array.Empty instances, and arrays
        /// have a fixed length, so callers replace them rather than add to them.
        /// </summary>
        public string[] SecurityGroups { get; set; } = Array.Empty<string>();

        public string[] Microsoft365Groups { get; set; } = Array.Empty<string>();

        public string[] DistributionLists { get; set; } = Array.Empty<string>();

        public int[] RdsCollectionIds { get; set; } = Array.Empty<int>();

        public string[] SharedFolders { get; set; } = Array.Empty<string>();

        /// <summary>
        /// A single string beside the SharedFolders array, not one value per folder.
        /// </summary>
        public string SharedFoldersPermission { get; set; }

        /// <summary>
        /// Its element type comes from the create-user DTO namespace imported above.
        /// </summary>
        public List<SiteListPermissionUi> SiteListPermissions { get; set; } = new List<SiteListPermissionUi>();

        public string[] LicensesOffers { get; set; } = Array.Empty<string>();

        public int[] IntuneOrgApps { get; set; } = Array.Empty<int>();

        public string[] FullAccessUsers { get; set; } = Array.Empty<string>();

        public string[] SendAsUsers { get; set; } = Array.Empty<string>();

        public string[] SendOnBehalfUsers { get; set; } = Array.Empty<string>();

        public int AssignedUsersCount { get; set; }

        /// <summary>
        /// Template link fields are nullable or reference types, so all of them can be unset for a
        /// role with no template.
        /// </summary>
        public int? TemplateId { get; set; }

        public string TemplateName { get; set; }

        public DateTime? TemplateAppliedDate { get; set; }

        /// <summary>
        /// A nullable bool, so null is a third state beside true and false.
        /// </summary>
        public bool? MatchesTemplate { get; set; }

        public bool AllowOrgSelfService { get; set; }
    }
}
