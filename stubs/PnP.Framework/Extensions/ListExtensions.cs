// Stand-in for PnP Framework (package PnP.Framework), the helpers over the SharePoint Online client object model: the real
// one talks to SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the
// project's own code (SharePointOnlineApiClient, ConvertCentre) so that this code runs, over the stand-in of the client
// object model (stubs/Microsoft.SharePointOnline.CSOM): no connection is made and nothing is answered but what the objects hold.
namespace Microsoft.SharePoint.Client;

public static class ListExtensions
{
    /// <summary>The list of the web with this id, or null.</summary>
    public static List GetListById(this Web web, Guid listId)
    {
        return web.Lists.FirstOrDefault(l => l.Id == listId);
    }

    /// <summary>The list of the web with this title, or null.</summary>
    public static List GetListByTitle(this Web web, string listTitle)
    {
        return web.Lists.FirstOrDefault(l => string.Equals(l.Title, listTitle, StringComparison.OrdinalIgnoreCase));
    }
}
