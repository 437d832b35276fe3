// Stand-in for the SharePoint Online client object model (package Microsoft.SharePointOnline.CSOM): the real one talks to
// SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the project's own
// code (SharePointOnlineApiClient) so that this code runs: client objects hold the values the code sets, Load and the
// object methods queue a request on the context, ExecuteQuery runs and records the queued requests, collections start empty.
using Microsoft.SharePoint.Client;

namespace Microsoft.Online.SharePoint.TenantAdministration;

/// <summary>
/// The SharePoint Online tenant, reached through the admin site: its settings and its site collections (none at start).
/// Changes to the site collections are queued and happen when the context executes the query.
/// </summary>
public class Tenant : ClientObject
{
    private readonly List<SiteProperties> _sites = new();

    public Tenant(ClientRuntimeContext context) : base(context)
    {
    }

    public int OrphanedPersonalSitesRetentionPeriod { get; set; }

    public long StorageQuota { get; set; }

    public SPOSitePropertiesEnumerable GetSiteProperties(int startIndex, bool includeDetail)
    {
        Context.AddRequest($"GetSiteProperties ({startIndex}, {includeDetail})");
        return new SPOSitePropertiesEnumerable(Context, _sites.Skip(startIndex));
    }

    public SiteProperties GetSitePropertiesByUrl(string url, bool includeDetail)
    {
        Context.AddRequest($"GetSitePropertiesByUrl {url} ({includeDetail})");
        return FindSite(url) ?? new SiteProperties(Context) { Url = url };
    }

    public Site GetSiteByUrl(string url)
    {
        Context.AddRequest("GetSiteByUrl " + url);
        var site = new Site(Context) { Url = url };
        site.Owner.LoginName = FindSite(url)?.Owner;
        return site;
    }

    public void SetSiteAdmin(string siteUrl, string loginName, bool isSiteAdmin)
    {
        Context.AddRequest($"SetSiteAdmin {siteUrl} {loginName} {isSiteAdmin}");
    }

    public SpoOperation CreateSite(SiteCreationProperties siteCreationProperties)
    {
        var operation = new SpoOperation(Context);
        Context.AddRequest("CreateSite " + siteCreationProperties.Url, () =>
        {
            _sites.Add(new SiteProperties(Context)
            {
                Url = siteCreationProperties.Url,
                Title = siteCreationProperties.Title,
                Owner = siteCreationProperties.Owner,
                Template = siteCreationProperties.Template,
                Lcid = siteCreationProperties.Lcid,
                StorageMaximumLevel = siteCreationProperties.StorageMaximumLevel ?? 0
            });
            operation.IsComplete = true;
        });
        return operation;
    }

    public SpoOperation RemoveSite(string siteUrl)
    {
        var operation = new SpoOperation(Context);
        Context.AddRequest("RemoveSite " + siteUrl, () =>
        {
            _sites.RemoveAll(s => string.Equals(s.Url, siteUrl, StringComparison.OrdinalIgnoreCase));
            operation.IsComplete = true;
        });
        return operation;
    }

    /// <summary>Purges a removed site collection from the recycle bin.</summary>
    public SpoOperation RemoveDeletedSite(string siteUrl)
    {
        var operation = new SpoOperation(Context);
        Context.AddRequest("RemoveDeletedSite " + siteUrl, () => operation.IsComplete = true);
        return operation;
    }

    private SiteProperties FindSite(string url)
    {
        return _sites.FirstOrDefault(s => string.Equals(s.Url, url, StringComparison.OrdinalIgnoreCase));
    }
}
