/*
 * OneDrive shortcut sync status: Ok (0), Warning (1) or Error (2).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
public enum OneDriveShortcutSyncStatusUi
{
    Ok = 0, Warning, Error
}
