using System.Threading;

namespace TalleRex.Core.WebPortal.Components.SimpleTable;

/// <summary>
/// Pending state for a single row's slice under <see cref="DataRow{TData}.PartialCaching"/>.
/// </summary>
/// <typeparam name="TRequest">The per-call request payload submitted to the batch loader.</typeparam>
/// <typeparam name="TResult">The per-call result returned by the batch loader.</typeparam>
internal sealed class BatchLoaderEntry<TRequest, TResult>
    where TResult : class
{

    /// <summary>
    /// Tokens registered for this row's request(s). The dispatch-wide cancellation fires only
    /// when every live entry has a cancelled token, so that one navigating row does not steal
    /// the working set of its neighbors mid-fetch.
    /// </summary>
    public List<CancellationToken> Tokens { get; } = [];

    /// <summary>The payload the caller wants loaded.</summary>
    public required TRequest Request { get; init; }

    /// <summary>
    /// Carries the result back to the caller from the batch loader. <c>null</c> completions
    /// indicate a miss (the row was requested but no result came back with a matching key).
    /// </summary>
    public required TaskCompletionSource<TResult> Tcs { get; init; }

    /// <summary>
    /// Returns <c>true</c> when no caller in this entry still wants the result.
    /// </summary>
    public bool IsDead => Tokens.TrueForAll((t) => t.IsCancellationRequested);
}
