// Stand-in for the SharePoint Online client object model (package Microsoft.SharePointOnline.CSOM): the real one talks to
// SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the project's own
// code (SharePointOnlineApiClient) so that this code runs: client objects hold the values the code sets, Load and the
// object methods queue a request on the context, ExecuteQuery runs and records the queued requests, collections start empty.
using System.Collections;

namespace Microsoft.SharePoint.Client;

/// <summary>A collection of client objects; it starts empty.</summary>
public class ClientObjectCollection<T> : ClientObject, IEnumerable<T>
{
    protected readonly List<T> Items = new();

    public ClientObjectCollection(ClientRuntimeContext context = null) : base(context)
    {
    }

    public int Count => Items.Count;

    public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
