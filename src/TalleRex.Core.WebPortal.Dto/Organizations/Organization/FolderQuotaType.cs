namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum FolderQuotaType
{
    Soft = 1,
    QuotaPerFolder,
    Hard,
    RestrictFolderSize,
    Extensible,
    Total,
    Directory,
    Warning,
    ActiveSync,
    Office365,
}
