// Stand-in for PnP Framework (package PnP.Framework), the helpers over the SharePoint Online client object model: the real
// one talks to SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the
// project's own code (SharePointOnlineApiClient, ConvertCentre) so that this code runs, over the stand-in of the client
// object model (stubs/Microsoft.SharePointOnline.CSOM): no connection is made and nothing is answered but what the objects hold.
namespace PnP.Framework.Entities;

/// <summary>A site collection of the tenant, as the tenant extensions list it.</summary>
public class SiteEntity
{
    public string Url { get; set; }
    public string Title { get; set; }
    public string SiteOwnerLogin { get; set; }
    public int? Lcid { get; set; }
    public long StorageUsage { get; set; }
    public long StorageMaximumLevel { get; set; }
    public long StorageWarningLevel { get; set; }
}
