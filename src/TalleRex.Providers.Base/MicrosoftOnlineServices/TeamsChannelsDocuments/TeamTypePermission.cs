namespace TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

/// <summary>
/// Visibility of a new documents team; the name is sent as the group's Graph visibility.
/// </summary>
public enum TeamTypePermission
{
    Private,
}
