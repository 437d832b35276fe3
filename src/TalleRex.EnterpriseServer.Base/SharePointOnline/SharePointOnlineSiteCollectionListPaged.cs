using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.EnterpriseServer.Base.SharePointOnline;

/// <summary>
/// One page of an organization's SharePoint Online site collections.
/// </summary>
public class SharePointOnlineSiteCollectionListPaged
{
    public SharePointOnlineSiteCollection[] SiteCollections { get; set; }
}
