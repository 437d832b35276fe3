// Stand-in for the SharePoint Online client object model (package Microsoft.SharePointOnline.CSOM): the real one talks to
// SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the project's own
// code (SharePointOnlineApiClient) so that this code runs: client objects hold the values the code sets, Load and the
// object methods queue a request on the context, ExecuteQuery runs and records the queued requests, collections start empty.
namespace Microsoft.SharePoint.Client;

/// <summary>A site collection.</summary>
public class Site : ClientObject
{
    public Site(ClientRuntimeContext context = null) : base(context)
    {
        Owner = new User(context);
        RootWeb = new Web(context);
    }

    public Guid Id { get; set; }
    public string Url { get; set; }
    public UsageInfo Usage { get; set; } = new();
    public User Owner { get; set; }
    public Web RootWeb { get; set; }
}
