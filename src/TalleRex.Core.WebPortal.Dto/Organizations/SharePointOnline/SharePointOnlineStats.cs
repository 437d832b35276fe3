namespace TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;

/// <summary>
/// SharePoint Online storage of an organization: number of sites, their total size and the tenant's
/// storage quota.
/// </summary>
public class SharePointOnlineStats
{
    public int TotalItems { get; set; }
    public decimal TotalSize { get; set; }
    public decimal TotalAvailable { get; set; }
}
