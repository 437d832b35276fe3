namespace TalleRex.EnterpriseServer.Base.StorageSpaces;

/// <summary>
/// The drives the Windows agent maps for a user, with the failures met while listing them (CloudFoldersDrives is
/// null when the cloud folders could not be read).
/// </summary>
public class UserDrivesResult
{
    public UserDrivesError Error { get; set; }

    public UserDrive[] CloudFoldersDrives { get; set; }
}
