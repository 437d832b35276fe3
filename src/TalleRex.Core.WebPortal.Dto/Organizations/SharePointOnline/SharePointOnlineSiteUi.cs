namespace TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;

/// <summary>
/// A SharePoint Online site collection of an organization. On create, Name holds the full site URL
/// (the server copies it to Url and the owner login to the owner name and e-mail); storage quotas
/// are in MB, a MaxSiteStorage of 0 or null meaning no limit.
/// </summary>
public class SharePointOnlineSiteUi
{
    public int Id { get; set; }
    public int OrganizationId { get; set; }
    public int PackageId { get; set; }
    public string Name { get; set; }
    public string Url { get; set; }
    public string Title { get; set; }
    public string OwnerLogin { get; set; }
    public string OwnerName { get; set; }
    public string OwnerEmail { get; set; }
    public int? LocaleId { get; set; }
    public long? MaxSiteStorage { get; set; }
    public int WarningStorage { get; set; }
}
