namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum WebsiteMigrationStorageStatus
{
    Other,
}
