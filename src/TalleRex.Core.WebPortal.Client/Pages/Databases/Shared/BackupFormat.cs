namespace TalleRex.Core.WebPortal.Client.Pages.Databases.Shared;

// SQL Server backup file format chosen on the backup page (.bak, or .bacpac which carries the data).
public enum BackupFormat
{
    Bak,
    Bacpac
}
