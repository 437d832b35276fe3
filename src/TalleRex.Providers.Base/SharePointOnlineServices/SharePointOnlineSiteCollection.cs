using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.SharePointOnlineServices;

/// <summary>
/// A SharePoint Online site collection of an organization, with its owner and storage figures (in MB).
/// </summary>
public class SharePointOnlineSiteCollection : ServiceProviderItem
{
    public int OrganizationId { get; set; }
    public string Url { get; set; }
    public string Title { get; set; }
    public string OwnerLogin { get; set; }
    public string OwnerName { get; set; }
    public string OwnerEmail { get; set; }
    public int? LocaleId { get; set; }
    public long Diskspace { get; set; }
    public long? MaxSiteStorage { get; set; }
    public long WarningStorage { get; set; }
}
