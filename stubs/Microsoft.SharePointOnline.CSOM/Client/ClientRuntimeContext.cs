// Stand-in for the SharePoint Online client object model (package Microsoft.SharePointOnline.CSOM): the real one talks to
// SharePoint Online, a remote service not reachable here, and is not rebuilt. Written from the calls of the project's own
// code (SharePointOnlineApiClient) so that this code runs: client objects hold the values the code sets, Load and the
// object methods queue a request on the context, ExecuteQuery runs and records the queued requests, collections start empty.
using System.Linq.Expressions;

namespace Microsoft.SharePoint.Client;

/// <summary>
/// A connection to one site: requests are queued by Load and by the methods of the client objects, and sent together by
/// ExecuteQuery.
/// </summary>
public class ClientRuntimeContext : IDisposable
{
    private readonly List<Action> _pendingActions = new();

    public ClientRuntimeContext(string webFullUrl)
    {
        Url = webFullUrl;
    }

    public string Url { get; }

    /// <summary>Requests queued since the last ExecuteQuery.</summary>
    public List<string> PendingRequests { get; } = new();

    /// <summary>Requests sent by ExecuteQuery, in order.</summary>
    public List<string> ExecutedRequests { get; } = new();

    public bool IsDisposed { get; private set; }

    public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
    {
        ArgumentNullException.ThrowIfNull(clientObject);
        var request = "Load " + typeof(T).Name;
        if (retrievals.Length > 0)
            request += "(" + string.Join(", ", retrievals.Select(r => r.Body.ToString())) + ")";
        PendingRequests.Add(request);
    }

    /// <summary>Queues a request whose effect on the client objects happens when the query is executed.</summary>
    internal void AddRequest(string request, Action action = null)
    {
        PendingRequests.Add(request);
        if (action != null)
            _pendingActions.Add(action);
    }

    public void ExecuteQuery()
    {
        ObjectDisposedException.ThrowIf(IsDisposed, this);
        var actions = _pendingActions.ToList();
        _pendingActions.Clear();
        foreach (var action in actions)
            action();
        ExecutedRequests.AddRange(PendingRequests);
        PendingRequests.Clear();
    }

    public void Dispose()
    {
        IsDisposed = true;
    }
}
