using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;

/// <summary>
/// Result of checking one user's roles. All four lists start empty. An empty Issues list alone does
/// not mean clean; RoleWarnings and Warnings can still hold entries.
/// </summary>
public class UserRoleComplianceResultUi
{
    public int AccountId { get; set; }
    public string DisplayName { get; set; }

    public List<UserRoleReferenceUi> AssignedRoles { get; set; } = new();

    public List<UserRoleIssueUi> Issues { get; set; } = new();

    public List<string> Warnings { get; set; } = new();

    /// <summary>
    /// Actionable warnings about the evaluated roles' own definitions (corrupt group policy,
    /// unencodable SPO plan, ...) — surfaced in the user details instead of silently collapsing
    /// to "no issues", but never failed onto this user.
    /// </summary>
    public List<UserRoleDefinitionWarningUi> RoleWarnings { get; set; } = new();

    /// <summary>
    /// Stored rather than computed from Issues, so it can differ from Issues.Count if only one of
    /// them is updated.
    /// </summary>
    public int IssueCount { get; set; }
    public int PendingCount { get; set; }
    public DateTime CheckedDate { get; set; }

    public bool IsReadOnlyTenant { get; set; }
}
