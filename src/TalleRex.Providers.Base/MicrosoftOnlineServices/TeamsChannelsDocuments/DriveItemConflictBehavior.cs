namespace TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;

/// <summary>
/// What an upload does when the channel folder already holds an item of that name (Graph's
/// conflictBehavior); values match the portal's DriveItemConflictBehaviorUi.
/// </summary>
public enum DriveItemConflictBehavior
{
    Fail = 1,
    Rename = 2,
    Replace = 3,
}
