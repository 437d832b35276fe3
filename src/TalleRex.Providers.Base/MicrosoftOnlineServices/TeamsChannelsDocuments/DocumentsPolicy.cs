namespace TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

/// <summary>
/// The documents policy's settings for the Teams team created (or attached) to hold a customer's
/// documents: its name prefix, visibility, channel name and address-list visibility.
/// </summary>
public class DocumentsPolicy
{
    public string NewTeamNamePrefix { get; set; }
    public TeamTypePermission NewTeamTypePermission { get; set; }
    public string NewTeamChannelName { get; set; }
    public bool HideNewTeamFromAddressLists { get; set; }
}
