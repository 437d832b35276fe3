namespace TalleRex.Core.WebPortal.Client.Pages.Databases.Shared;

// Where a database restore reads its backup from: a file uploaded now, or files already in the
// hosting space (IDatabaseController.RestoreSqlDatabaseFromUploadedFiles / ...FromPackageFiles).
public enum RestoreOptions
{
    FromUploadedFile,
    FromPackageFiles
}
