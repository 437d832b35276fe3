namespace TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

/// <summary>
/// One page of channel documents with the total count of documents the filter matches.
/// </summary>
public class TeamChannelDocumentsPaged
{
    public int PageSize { get; set; }
    public int PageIndex { get; set; }
    public int Total { get; set; }
    public TeamChannelDocument[] Data { get; set; } = Array.Empty<TeamChannelDocument>();
}
