// Stand-in for PnP Framework (package PnP.Framework), the helpers over the SharePoint Online client object model: the real
// one talks to SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the
// project's own code (SharePointOnlineApiClient, ConvertCentre) so that this code runs, over the stand-in of the client
// object model (stubs/Microsoft.SharePointOnline.CSOM): no connection is made and nothing is answered but what the objects hold.
using Microsoft.Online.SharePoint.TenantAdministration;
using PnP.Framework.Entities;

namespace Microsoft.SharePoint.Client;

public static class TenantExtensions
{
    /// <summary>Reads every site collection of the tenant.</summary>
    public static IList<SiteEntity> GetSiteCollections(this Tenant tenant)
    {
        var sites = tenant.GetSiteProperties(0, true);
        tenant.Context.Load(sites);
        tenant.Context.ExecuteQuery();
        return sites.Select(s => new SiteEntity
        {
            Url = s.Url,
            Title = s.Title,
            SiteOwnerLogin = s.Owner,
            Lcid = s.Lcid,
            StorageUsage = s.StorageUsage,
            StorageMaximumLevel = s.StorageMaximumLevel,
            StorageWarningLevel = s.StorageWarningLevel
        }).ToList();
    }

    /// <summary>Changes the given properties of a site collection (a null argument leaves the property as it is) and sends the change.</summary>
    public static void SetSiteProperties(this Tenant tenant, string siteFullUrl, string title, string owner, int? lcid,
        long? storageMaximumLevel, long? storageWarningLevel)
    {
        var site = tenant.GetSitePropertiesByUrl(siteFullUrl, true);
        if (title != null)
            site.Title = title;
        if (owner != null)
            site.Owner = owner;
        if (lcid != null)
            site.Lcid = lcid;
        if (storageMaximumLevel != null)
            site.StorageMaximumLevel = storageMaximumLevel.Value;
        if (storageWarningLevel != null)
            site.StorageWarningLevel = storageWarningLevel.Value;
        tenant.Context.ExecuteQuery();
    }
}
