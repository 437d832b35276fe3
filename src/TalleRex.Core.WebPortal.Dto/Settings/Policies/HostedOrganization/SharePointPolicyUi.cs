/*
 * SharePoint settings holding user and group name policies and a user password policy, each
 * created as a new empty object.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;

/// <summary>
/// class for sharepoint policies
/// </summary>
public class SharePointPolicyUi : PolicyUiBase
{
    public UsernamePolicyUi UserNamePolicy { get; set; } = new();

    public PasswordPolicyExtendedUi UserPasswordPolicy { get; set; } = new();

    public UsernamePolicyUi GroupNamePolicy { get; set; } = new();
    /// <summary>
    /// Unlike the policy objects, the three property-name lists have no initialiser and start null.
    /// </summary>
    public List<string> EditableProperties { get; set; }
    public List<string> ReadonlyProperties { get; set; }
    public List<string> HiddenProperties { get; set; }
}
