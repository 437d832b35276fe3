// Stand-in for the SharePoint Online client object model (package Microsoft.SharePointOnline.CSOM): the real one talks to
// SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the project's own
// code (SharePointOnlineApiClient) so that this code runs: client objects hold the values the code sets, Load and the
// object methods queue a request on the context, ExecuteQuery runs and records the queued requests, collections start empty.
using Microsoft.SharePoint.Client;

namespace Microsoft.Online.SharePoint.TenantAdministration;

/// <summary>A site collection as the tenant lists it.</summary>
public class SiteProperties : ClientObject
{
    public SiteProperties(ClientRuntimeContext context = null) : base(context)
    {
    }

    public string Url { get; set; }
    public string Title { get; set; }
    public string Owner { get; set; }
    public string Template { get; set; }
    public int? Lcid { get; set; }
    public long StorageUsage { get; set; }
    public long StorageMaximumLevel { get; set; }
    public long StorageWarningLevel { get; set; }
}
