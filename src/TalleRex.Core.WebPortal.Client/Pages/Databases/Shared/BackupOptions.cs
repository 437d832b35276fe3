namespace TalleRex.Core.WebPortal.Client.Pages.Databases.Shared;

// Where a database backup goes: downloaded to the browser or saved to a folder of the hosting space.
public enum BackupOptions
{
    Download,
    SaveToServerFolder
}
