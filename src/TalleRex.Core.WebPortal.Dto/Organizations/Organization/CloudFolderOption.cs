namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

/// <summary>
/// Written from its callers: the cloud folder choice when a user is created, either a new personal
/// folder or access to existing shared folders.
/// </summary>
public enum CloudFolderOption
{
    CreateNewFolder,
    UseExisting,
}
