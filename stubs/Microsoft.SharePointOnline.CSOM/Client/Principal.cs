// Stand-in for the SharePoint Online client object model (package Microsoft.SharePointOnline.CSOM): the real one talks to
// SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the project's own
// code (SharePointOnlineApiClient) so that this code runs: client objects hold the values the code sets, Load and the
// object methods queue a request on the context, ExecuteQuery runs and records the queued requests, collections start empty.
namespace Microsoft.SharePoint.Client;

/// <summary>A user or group that permissions are given to.</summary>
public class Principal : ClientObject
{
    public Principal(ClientRuntimeContext context = null) : base(context)
    {
    }

    public int Id { get; set; }
    public string LoginName { get; set; }
    public string Title { get; set; }
}
