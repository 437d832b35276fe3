// Stand-in for the SharePoint Online client object model (package Microsoft.SharePointOnline.CSOM): the real one talks to
// SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the project's own
// code (SharePointOnlineApiClient) so that this code runs: client objects hold the values the code sets, Load and the
// object methods queue a request on the context, ExecuteQuery runs and records the queued requests, collections start empty.
using System.Linq.Expressions;

namespace Microsoft.SharePoint.Client;

public static class ClientObjectQueryableExtension
{
    /// <summary>Names the properties to read for each object of a collection in a Load; the objects already hold them.</summary>
    public static IEnumerable<T> Include<T>(this IEnumerable<T> clientObjects, params Expression<Func<T, object>>[] retrievals)
        where T : ClientObject
    {
        return clientObjects;
    }
}
