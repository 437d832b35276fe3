/*
 * Display models for user role assignments, history, drift reports, template comparisons and
 * template pushes, plus converters that turn stored text codes into the matching UI enums. Each
 * converter trims the code, parses it ignoring case, accepts the result only if it is a defined
 * member and otherwise returns a fixed fallback, so null, blank or unknown codes never throw. A
 * push status wraps an apply result holding one result per organization, and the template models
 * wrap a full UserRoleDefinitionUi. Most list and nested model properties start non-null on a new
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles
{
    public static class UserRoleHistoryUiConverters
    {
        /// <summary>
        /// Enum.TryParse also succeeds on integer text and on comma-joined names, which can produce
        /// values with no member; IsDefined rejects those, so a code such as "99" returns Legacy
        /// unless 99 is a member's value, and a null code becomes an empty string that fails to
        /// parse and also returns Legacy.
        /// </summary>
        public static UserRoleAssignmentSourceUi ToSource(string code)
        {
            return Enum.TryParse<UserRoleAssignmentSourceUi>((code ?? string.Empty).Trim(), true, out var r) && Enum.IsDefined(typeof(UserRoleAssignmentSourceUi), r)
                ? r
                : UserRoleAssignmentSourceUi.Legacy;
        }

        /// <summary>
        /// Same steps as ToSource, with Assigned as the fallback for null, blank or undefined
        /// codes.
        /// </summary>
        public static UserRoleAssignmentActionUi ToAction(string code)
        {
            return Enum.TryParse<UserRoleAssignmentActionUi>((code ?? string.Empty).Trim(), true, out var r) && Enum.IsDefined(typeof(UserRoleAssignmentActionUi), r)
                ? r
                : UserRoleAssignmentActionUi.Assigned;
        }

        /// <summary>
        /// Same steps again; for example " none " trims and parses ignoring case, while an
        /// unmatched or numeric code outside the members falls back to None.
        /// </summary>
        public static UserRolesStatusUi ToStatus(string code)
        {
            return Enum.TryParse<UserRolesStatusUi>((code ?? string.Empty).Trim(), true, out var r) && Enum.IsDefined(typeof(UserRolesStatusUi), r)
                ? r
                : UserRolesStatusUi.None;
        }
    }

    /// <summary>
    /// One role held by an account; AssignedBy is free text and AssignedByUserId is nullable, so
    /// either can be present without the other.
    /// </summary>
    public class UserRoleAssignmentInfoUi
    {
        public int UserRoleId { get; set; }

        public string UserRoleName { get; set; }

        public DateTime? AssignedDate { get; set; }

        public string AssignedBy { get; set; }

        public int? AssignedByUserId { get; set; }

        public UserRoleAssignmentSourceUi Source { get; set; }

        public string SourceDetail { get; set; }
    }

    /// <summary>
    /// One account holding a role, with the same assignment details as UserRoleAssignmentInfoUi
    /// plus issue and warning counts and the latest check status.
    /// </summary>
    public class UserRoleAssignedUserUi
    {
        public int AccountId { get; set; }

        public string DisplayName { get; set; }

        public string UserPrincipalName { get; set; }

        public bool IsDeleted { get; set; }

        public DateTime? AssignedDate { get; set; }

        public string AssignedBy { get; set; }

        public int? AssignedByUserId { get; set; }

        public UserRoleAssignmentSourceUi Source { get; set; }

        public string SourceDetail { get; set; }

        public int IssueCount { get; set; }

        public int WarningCount { get; set; }

        /// <summary>
        /// Nullable here but non-nullable in UserRoleDriftReportRowUi.
        /// </summary>
        public DateTime? CheckedDate { get; set; }

        public UserRolesStatusUi Status { get; set; }
    }

    /// <summary>
    /// One history event for an account and a role, with its action and source as UI enums.
    /// </summary>
    public class UserRoleAssignmentHistoryEntryUi
    {
        public int Id { get; set; }

        public int AccountId { get; set; }

        public string AccountDisplayName { get; set; }

        public int UserRoleId { get; set; }

        public string UserRoleName { get; set; }

        public UserRoleAssignmentActionUi Action { get; set; }

        public UserRoleAssignmentSourceUi Source { get; set; }

        public string SourceDetail { get; set; }

        public int? ByUserId { get; set; }

        public string ByName { get; set; }

        /// <summary>
        /// Non-nullable, unlike AssignedDate on the current-state models, so a history entry always
        /// carries a date value.
        /// </summary>
        public DateTime Date { get; set; }
    }

    /// <summary>
    /// Drift report row; UserRoles is one string rather than a list, and the flags say whether the
    /// issue can be fixed, is a conflict or is pending.
    /// </summary>
    public class UserRoleDriftReportRowUi
    {
        public int AccountId { get; set; }

        public string DisplayName { get; set; }

        public string UserPrincipalName { get; set; }

        public string UserRoles { get; set; }

        /// <summary>
        /// Nullable, so a row can carry no issue kind.
        /// </summary>
        public UserRoleSettingKindUi? IssueKind { get; set; }

        public string IssueDescription { get; set; }

        public bool CanFix { get; set; }

        public string CannotFixReason { get; set; }

        public bool IsConflict { get; set; }

        public bool IsPending { get; set; }

        public DateTime CheckedDate { get; set; }

        public UserRolesStatusUi Status { get; set; }
    }

    /// <summary>
    /// Keeps the Value a condition matched on next to a separate DisplayValue for the same
    /// condition.
    /// </summary>
    public class UserRoleMatchConditionUi
    {
        public UserRoleConditionType ConditionType { get; set; }

        public string Value { get; set; }

        public string DisplayValue { get; set; }
    }

    /// <summary>
    /// Lists the conditions on which one role matched; MatchedOn starts as an empty list.
    /// </summary>
    public class UserRoleMatchExplanationUi
    {
        public int UserRoleId { get; set; }

        public string UserRoleName { get; set; }

        public List<UserRoleMatchConditionUi> MatchedOn { get; set; } = new List<UserRoleMatchConditionUi>();
    }

    /// <summary>
    /// Visibility and tenant capability flags for the role editor; each is a plain bool and so
    /// defaults to false.
    /// </summary>
    public class UserRoleOptionsUi
    {
        public bool RdsSectionVisible { get; set; }

        public bool IntuneAppsVisible { get; set; }

        public bool CloudFoldersSectionVisible { get; set; }

        public bool IsO365Tenant { get; set; }

        public bool ExchangeOnlineEnabled { get; set; }

        public bool SharePointOnlineEnabled { get; set; }

        public bool IsReadOnlyTenant { get; set; }
    }

    /// <summary>
    /// Label strings for the drift Excel export, covering column headers, yes and no words and
    /// status texts; each defaults to empty, so an unset label gives blank text rather than null.
    /// </summary>
    public class UserRolesDriftExcelLabelsUi
    {
        public string SheetName { get; set; } = string.Empty;

        public string User { get; set; } = string.Empty;

        public string UserPrincipalName { get; set; } = string.Empty;

        public string UserRoles { get; set; } = string.Empty;

        public string Issue { get; set; } = string.Empty;

        public string CanBeFixed { get; set; } = string.Empty;

        public string WhyNot { get; set; } = string.Empty;

        public string Conflict { get; set; } = string.Empty;

        public string Pending { get; set; } = string.Empty;

        public string Status { get; set; } = string.Empty;

        public string LastChecked { get; set; } = string.Empty;

        public string Yes { get; set; } = string.Empty;

        public string No { get; set; } = string.Empty;

        public string StatusIssues { get; set; } = string.Empty;

        public string StatusCouldNotVerify { get; set; } = string.Empty;
    }

    /// <summary>
    /// Finished export: file name, raw bytes and a row count; Content is null until assigned.
    /// </summary>
    public class UserRolesDriftExcelUi
    {
        public string FileName { get; set; }

        public byte[] Content { get; set; }

        /// <summary>
        /// Stored separately from Content, so it is not derived from the bytes.
        /// </summary>
        public int RowCount { get; set; }
    }

    /// <summary>
    /// One field in a template-versus-organization comparison; Field defaults to empty while Label,
    /// both values and Reason may be null.
    /// </summary>
    public class UserRoleComparisonRowUi
    {
        public string Field { get; set; } = string.Empty;

        public UserRoleSettingKindUi Kind { get; set; }

        public string Label { get; set; }

        public string TemplateValue { get; set; }

        public string OrganizationValue { get; set; }

        public UserRoleComparisonStatusUi Status { get; set; }

        public string Reason { get; set; }
    }

    /// <summary>
    /// Comparison of one role with its template, with one entry in Rows per compared field.
    /// </summary>
    public class UserRoleTemplateComparisonUi
    {
        public int UserRoleId { get; set; }

        public string UserRoleName { get; set; }

        public int TemplateId { get; set; }

        public string TemplateName { get; set; }

        public DateTime? TemplateAppliedDate { get; set; }

        public bool MatchesTemplate { get; set; }

        public bool HasLocalChanges { get; set; }

        /// <summary>
        /// Stored, not computed from Rows, so it has to be set together with them to stay
        /// consistent.
        /// </summary>
        public int DifferencesCount { get; set; }

        public List<UserRoleComparisonRowUi> Rows { get; set; } = new List<UserRoleComparisonRowUi>();
    }

    /// <summary>
    /// One organization's copy of a template role, with its copy state, local change flag and user
    /// counts.
    /// </summary>
    public class UserRoleTemplateOrganizationUi
    {
        public int OrgItemId { get; set; }

        public string OrganizationName { get; set; }

        public int UserRoleId { get; set; }

        public string UserRoleName { get; set; }

        public DateTime? TemplateAppliedDate { get; set; }

        public UserRoleTemplateCopyStateUi State { get; set; }

        public bool HasLocalChanges { get; set; }

        public int AssignedUsersCount { get; set; }

        public int UsersWithIssuesCount { get; set; }
    }

    public class UserRoleTemplateTargetOrganizationUi
    {
        public int OrgItemId { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// Template wrapper around a full role definition with owner and editability; Role starts as a
    /// new definition.
    /// </summary>
    public class UserRoleTemplateUi
    {
        public UserRoleDefinitionUi Role { get; set; } = new UserRoleDefinitionUi();

        public int OwnerUserId { get; set; }

        public string OwnerUsername { get; set; }

        public bool IsEditable { get; set; }

        public int OrganizationsCount { get; set; }
    }

    /// <summary>
    /// Outcome for one organization in a template apply, with its messages and changes as text
    /// lists.
    /// </summary>
    public class UserRoleTemplateOrgResultUi
    {
        public int OrgItemId { get; set; }

        public string OrganizationName { get; set; }

        public UserRoleTemplateApplyOutcomeUi Outcome { get; set; }

        public List<string> Messages { get; set; } = new List<string>();

        public List<string> Changes { get; set; } = new List<string>();

        /// <summary>
        /// Nullable, so an organization result can carry no role id.
        /// </summary>
        public int? UserRoleId { get; set; }

        /// <summary>
        /// Joins Messages with single spaces on each read: ["Saved.", "2 users updated."] gives
        /// "Saved. 2 users updated.", an empty list gives an empty string, and a null list throws.
        /// </summary>
        public string MessagesText => string.Join(" ", Messages);

        public bool HasLocalChanges { get; set; }
    }

    /// <summary>
    /// All per-organization results of one template apply; IsPreview marks a preview rather than an
    /// applied run.
    /// </summary>
    public class UserRoleTemplateApplyResultUi
    {
        public int TemplateId { get; set; }

        public string TemplateName { get; set; }

        public bool IsPreview { get; set; }

        public List<UserRoleTemplateOrgResultUi> Organizations { get; set; } = new List<UserRoleTemplateOrgResultUi>();
    }

    /// <summary>
    /// Progress of a push identified by a string PushId, reported as Done out of Total, for example
    /// 3 of 12; Result starts as an empty apply result, so it is non-null on a new instance.
    /// </summary>
    public class UserRoleTemplatePushStatusUi
    {
        public string PushId { get; set; }

        public UserRoleTemplatePushStateUi State { get; set; }

        public int Total { get; set; }

        public int Done { get; set; }

        public string Error { get; set; }

        public DateTime Started { get; set; }

        public UserRoleTemplateApplyResultUi Result { get; set; } = new UserRoleTemplateApplyResultUi();
    }

    /// <summary>
    /// Role resolved from a template, with LeftOut holding text entries; both start non-null.
    /// </summary>
    public class UserRoleTemplateResolveUi
    {
        public UserRoleDefinitionUi Role { get; set; } = new UserRoleDefinitionUi();

        public List<string> LeftOut { get; set; } = new List<string>();
    }
}
