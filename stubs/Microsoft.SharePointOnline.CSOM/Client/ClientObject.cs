// Stand-in for the SharePoint Online client object model (package Microsoft.SharePointOnline.CSOM): the real one talks to
// SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the project's own
// code (SharePointOnlineApiClient) so that this code runs: client objects hold the values the code sets, Load and the
// object methods queue a request on the context, ExecuteQuery runs and records the queued requests, collections start empty.
namespace Microsoft.SharePoint.Client;

/// <summary>An object of the site; Context is null for an object not read through a context.</summary>
public class ClientObject
{
    public ClientObject(ClientRuntimeContext context = null)
    {
        Context = context;
    }

    public ClientRuntimeContext Context { get; }

    /// <summary>Reads the object again with the next query.</summary>
    public void RefreshLoad()
    {
        Context?.AddRequest("RefreshLoad " + GetType().Name);
    }
}
