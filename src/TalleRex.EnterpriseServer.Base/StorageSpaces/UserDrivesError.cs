namespace TalleRex.EnterpriseServer.Base.StorageSpaces;

/// <summary>
/// What went wrong while listing a user's drives for the Windows agent; flags, so that several failures add up.
/// </summary>
[Flags]
public enum UserDrivesError
{
    None = 0,
    MaintenanceMode = 1,
    InvalidCredentials = 2,
    CloudFoldersError = 4,
}
