using System.Threading;

namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// A lazy-yield batching dispatcher that coalesces row-load requests across a render cycle.
/// Callers (e.g. each item's WebApi GET) submit a single request and receive a task that
/// completes when the dispatch returns; the dispatch itself runs once per batch, decoupling
/// fetch-issuance from render-completion notifications.
/// </summary>
/// <typeparam name="TKey">The map key (typically a delegate-like wrapper, or the value itself).</typeparam>
/// <typeparam name="TRequest">The per-call request payload.</typeparam>
/// <typeparam name="TResult">The per-call result.</typeparam>
/// <remarks>
/// <para>
/// Each <see cref="LoadAsync"/> call registers its request against a pending dictionary keyed by
/// <paramref name="keyOf"/>. The first call after a clean slate schedules a zero-delay dispatch
/// via <c>Task.Yield()</c>, which lets the synchronous portion of the enclosing render batch
/// finish marking all rows pending before the fetch callback runs once. The callback receives
/// the entire pending snapshot and must return one result per request, paired with the same key
/// via <paramref name="resultKeyOf"/>. Entries with no matching result complete with <c>null</c>.
/// </para>
/// <para>
/// Cancellation: a per-entry <see cref="CancellationToken"/> registration cancels an individual
/// caller's task. The dispatch-wide cancellation fires only when every live caller in a batch has
/// cancelled, so that one navigating row does not steal the working set of its neighbors.
/// </para>
/// </remarks>
/// <param name="keyOf">Computes the pending-dictionary key from a request.</param>
/// <param name="resultKeyOf">Computes the matching key from a returned result row.</param>
/// <param name="fetch">The bulk loader. Receives the request array and a dispatch-wide cancellation token.</param>
public sealed class BatchLoader<TKey, TRequest, TResult>(
    Func<TRequest, TKey> keyOf,
    Func<TResult, TKey> resultKeyOf,
    Func<TRequest[], CancellationToken, Task<TResult[]>> fetch)
    where TKey : notnull
    where TResult : class
{
    private readonly Func<TRequest, TKey> _keyOf = keyOf;
    private readonly Func<TResult, TKey> _resultKeyOf = resultKeyOf;
    private readonly Func<TRequest[], CancellationToken, Task<TResult[]>> _fetch = fetch;

    /// <summary>
    /// Queues a request for the next batch dispatch and returns a task that completes with its result.
    /// </summary>
    /// <param name="request">The request to load.</param>
    /// <param name="cancellationToken">Cancels this caller's interest in the result.</param>
    public Task<TResult> LoadAsync(TRequest request, CancellationToken cancellationToken = default)
    {
        // Requests with equal keys share one entry, so both callers get the same task and one
        // fetch slot.
        var key = _keyOf(request);

        if (!_pending.TryGetValue(key, out var entry))
        {
            entry = new BatchLoaderEntry<TRequest, TResult>
            {
                Request = request,
                Tcs = new TaskCompletionSource<TResult>()
            };
            // The entry and the dispatch task are created together, so only the first request
            // after a dispatch starts a new one.
            _pending[key] = entry;

            if (_dispatchTask == null)
            {
                _dispatchTask = DispatchAsync();
            }
        }

        // Every caller adds its token, including duplicates; the entry counts as dead only when
        // all of its tokens are cancelled.
        entry.Tokens.Add(cancellationToken);
        return entry.Tcs.Task;
    }

    private async Task DispatchAsync()
    {
        var scope = new DispatchScope();

        // Yielding lets the synchronous rest of the render queue its requests before the batch is
        // taken.
        await Task.Yield();

        // The pending set is swapped out and the dispatch slot cleared before the fetch, so any
        // request made while it runs starts a new batch.
        var snapshot = _pending;
        _pending = new Dictionary<TKey, BatchLoaderEntry<TRequest, TResult>>();
        _dispatchTask = null;

        scope.live = new List<KeyValuePair<TKey, BatchLoaderEntry<TRequest, TResult>>>(snapshot.Count);

        foreach (var kvp in snapshot)
        {
            // Entries whose callers all cancelled before dispatch are cancelled here and never
            // sent to the fetch.
            if (kvp.Value.IsDead)
            {
                kvp.Value.Tcs.TrySetCanceled();
            }
            else
            {
                scope.live.Add(kvp);
            }
        }

        if (scope.live.Count == 0)
        {
            return;
        }

        scope.dispatchCts = new CancellationTokenSource();

        var registrations = new List<CancellationTokenRegistration>();

        try
        {
            foreach (var kvp in scope.live)
            {
                foreach (var ct in kvp.Value.Tokens)
                {
                    if (ct.CanBeCanceled)
                    {
                        // Each cancellation cancels the entries now dead and cancels the fetch
                        // only once every live entry is dead.
                        registrations.Add(ct.Register(() =>
                        {
                            foreach (var inner in scope.live)
                            {
                                if (inner.Value.IsDead)
                                {
                                    inner.Value.Tcs.TrySetCanceled();
                                }
                            }

                            if (scope.dispatchCts.IsCancellationRequested == false
                                && scope.live.TrueForAll((kvp) => kvp.Value.IsDead))
                            {
                                scope.dispatchCts.Cancel();
                            }
                        }));
                    }
                }
            }

            var requests = scope.live.Select(x => x.Value.Request).ToArray();
            // ToDictionary throws on duplicate result keys, and every live entry then fails with
            // that exception.
            var results = (await _fetch(requests, scope.dispatchCts.Token)).ToDictionary(_resultKeyOf);

            foreach (var kvp in scope.live)
            {
                // A request with no matching result completes with null.
                results.TryGetValue(kvp.Key, out var result);
                // TrySetResult leaves entries already cancelled by a registration unchanged.
                kvp.Value.Tcs.TrySetResult(result);
            }
        }
        catch (OperationCanceledException) when (scope.dispatchCts.IsCancellationRequested)
        {
            // already reconciled per-entry above
        }
        catch (Exception ex)
        {
            foreach (var kvp in scope.live)
            {
                kvp.Value.Tcs.TrySetException(ex);
            }
        }
        finally
        {
            foreach (var registration in registrations)
            {
                registration.Dispose();
            }
            // The registrations are disposed before the source, so no callback can run on a
            // disposed source.
            scope.dispatchCts?.Dispose();
        }
    }

    private sealed class DispatchScope
    {
        public List<KeyValuePair<TKey, BatchLoaderEntry<TRequest, TResult>>> live;
        public CancellationTokenSource dispatchCts;
    }

    private Task _dispatchTask;
    private Dictionary<TKey, BatchLoaderEntry<TRequest, TResult>> _pending = new();

}
