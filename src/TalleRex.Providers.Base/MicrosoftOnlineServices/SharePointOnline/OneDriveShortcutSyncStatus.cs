namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

/// <summary>
/// Sync state of a user's OneDrive shortcut to a library; Ok is 0, so an unset status reads as Ok.
/// </summary>
public enum OneDriveShortcutSyncStatus
{
    Ok = 0,
    Warning,
    Error
}
