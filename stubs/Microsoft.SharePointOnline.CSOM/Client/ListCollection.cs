// Stand-in for the SharePoint Online client object model (package Microsoft.SharePointOnline.CSOM): the real one talks to
// SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the project's own
// code (SharePointOnlineApiClient) so that this code runs: client objects hold the values the code sets, Load and the
// object methods queue a request on the context, ExecuteQuery runs and records the queued requests, collections start empty.
namespace Microsoft.SharePoint.Client;

public class ListCollection : ClientObjectCollection<List>
{
    public ListCollection(ClientRuntimeContext context = null) : base(context)
    {
    }

    /// <summary>The list with this title; for a title the site does not hold, a list object that is not in the site.</summary>
    public List GetByTitle(string title)
    {
        return Items.FirstOrDefault(l => string.Equals(l.Title, title, StringComparison.OrdinalIgnoreCase))
               ?? new List(Context) { Title = title };
    }
}
