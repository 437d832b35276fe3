/*
 * Documents settings with two sets of new-team options, a general set and a ServerAdmin set. Both
 * default to Private permission and an empty name prefix and channel name.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
/// <summary>
/// class for documents policy 
/// </summary>
public class DocumentsPolicyUi : PolicyUiBase
{
    public bool DocumentsEnabled { get; set; } = false;

    public TeamTypePermissionUi NewTeamTypePermission { get; set; } = TeamTypePermissionUi.Private;

    public bool HideNewTeamFromAddressLists { get; set; } = true;

    public string NewTeamNamePrefix { get; set; } = string.Empty;

    public string NewTeamChannelName { get; set; } = string.Empty;

    /// <summary>
    /// The ServerAdmin set repeats the general options but has no address-list hiding flag of its
    /// own.
    /// </summary>
    public TeamTypePermissionUi NewTeamTypePermissionServerAdmin { get; set; } = TeamTypePermissionUi.Private;

    public string NewTeamNamePrefixServerAdmin { get; set; } = string.Empty;

    public string NewTeamChannelNameServerAdmin { get; set; } = string.Empty;
}
