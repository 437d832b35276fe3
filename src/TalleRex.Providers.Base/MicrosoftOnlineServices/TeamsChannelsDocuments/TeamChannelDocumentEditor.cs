namespace TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

/// <summary>
/// Who created or last changed a channel document: an application (ApplicationId) or a user (UserId).
/// </summary>
public class TeamChannelDocumentEditor
{
    public string? ApplicationId { get; set; }
    public string? UserId { get; set; }
    public string? DisplayName { get; set; }
}
