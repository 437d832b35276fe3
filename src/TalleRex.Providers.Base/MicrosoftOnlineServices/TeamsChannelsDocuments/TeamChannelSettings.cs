namespace TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

/// <summary>
/// The Teams team and channel (with its drive and folder) that holds a customer's documents.
/// </summary>
public class TeamChannelSettings
{
    public string TeamId { get; set; }
    public string TeamDisplayName { get; set; }
    public string TeamWebUrl { get; set; }
    public string ChannelId { get; set; }
    public string ChannelDisplayName { get; set; }
    public string ChannelWebUrl { get; set; }
    public string DriveId { get; set; }
    public string FolderId { get; set; }
}
