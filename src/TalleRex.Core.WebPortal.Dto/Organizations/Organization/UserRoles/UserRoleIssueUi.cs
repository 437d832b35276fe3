namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;

/// <summary>
/// One setting on which the user differs from what the assigned roles expect.
/// </summary>
public class UserRoleIssueUi
{
    /// <summary>
    /// Stable identity of the issue, built from Kind, Field and Target.
    /// </summary>
    public string Key { get; set; } = string.Empty;

    public UserRoleSettingKindUi Kind { get; set; }

    /// <summary>Group-policy field name: license, mail, managedWork, shareSpaceEnabled, ...</summary>
    public string Field { get; set; }

    /// <summary>
    /// Dereferenced service ids (Exchange SKU part number, SPO plan id) or the literal "all" for
    /// OneDrive service-info keys.
    /// </summary>
    public string Target { get; set; }

    /// <summary>
    /// Friendly name of the license / SPO plan / OneDrive key / RDS plan.
    /// </summary>
    public string DisplayName { get; set; }

    /// <summary>
    /// Starts empty rather than null, so callers can join or count role names without a check.
    /// </summary>
    public string[] RoleNames { get; set; } = System.Array.Empty<string>();

    /// <summary>
    /// Both values are strings whatever the Kind, so any comparison between them is a text
    /// comparison.
    /// </summary>
    public string ExpectedValue { get; set; }
    public string ActualValue { get; set; }

    public bool IsConflict { get; set; }
    public bool CanFix { get; set; }
    public string CannotFixReason { get; set; }

    /// <summary>
    /// Sentence of what is wrong and what the fix changes.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    /// True while the provider still processes the change/cleanup.
    /// </summary>
    public bool IsPending { get; set; }
}
