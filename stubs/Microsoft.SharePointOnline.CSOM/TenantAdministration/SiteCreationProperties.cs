// Stand-in for the SharePoint Online client object model (package Microsoft.SharePointOnline.CSOM): the real one talks to
// SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the project's own
// code (SharePointOnlineApiClient) so that this code runs: client objects hold the values the code sets, Load and the
// object methods queue a request on the context, ExecuteQuery runs and records the queued requests, collections start empty.
namespace Microsoft.Online.SharePoint.TenantAdministration;

/// <summary>What a new site collection is created with.</summary>
public class SiteCreationProperties
{
    public string Url { get; set; }
    public string Title { get; set; }
    public string Owner { get; set; }
    public string Template { get; set; }
    public long? StorageMaximumLevel { get; set; }
    public int? Lcid { get; set; }
}
