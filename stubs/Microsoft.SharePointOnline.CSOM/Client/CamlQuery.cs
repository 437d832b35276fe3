// Stand-in for the SharePoint Online client object model (package Microsoft.SharePointOnline.CSOM): the real one talks to
// SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the project's own
// code (SharePointOnlineApiClient) so that this code runs: client objects hold the values the code sets, Load and the
// object methods queue a request on the context, ExecuteQuery runs and records the queued requests, collections start empty.
namespace Microsoft.SharePoint.Client;

/// <summary>A query of list items.</summary>
public class CamlQuery
{
    public int RowLimit { get; set; }

    /// <summary>All items of the list (of every folder), at most rowLimit of them.</summary>
    public static CamlQuery CreateAllItemsQuery(int rowLimit)
    {
        return new CamlQuery { RowLimit = rowLimit };
    }
}
