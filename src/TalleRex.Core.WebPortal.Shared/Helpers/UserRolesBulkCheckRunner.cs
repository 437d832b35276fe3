using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Shared.Helpers;

/// <summary>
///     Outcome of a bulk role check, counted per user. Every id of a chunk whose call failed,
///     or that the answer left out, counts as Failed.
/// </summary>
public sealed class UserRolesBulkCheckOutcome
{
    public int Requested { get; init; }

    /// <summary> Users answered without an error.</summary>
    public int Checked => Drifted + Unverified + UpToDate;

    /// <summary> Users with at least one role issue.</summary>
    public int Drifted { get; init; }

    /// <summary> Users without issues but with warnings.</summary>
    public int Unverified { get; init; }

    public int UpToDate { get; init; }

    /// <summary> Users answered with an error, or in a chunk that failed or left them out.</summary>
    public int Failed { get; init; }

    /// <summary> Users in chunks never sent after a stop or an abort.</summary>
    public int NotProcessed { get; init; }

    /// <summary> User pressed Stop (observed between chunks); remaining ids are NotProcessed.</summary>
    public bool Stopped { get; init; }

    /// <summary> Circuit breaker tripped — consecutive failed chunks reached the threshold.</summary>
    public bool Aborted { get; init; }

    public System.Exception? FirstError { get; init; }

    public bool IsComplete => Failed == 0 && NotProcessed == 0;

    public IReadOnlyList<UserRoleBulkCheckUserUi> Users { get; init; } =
        Array.Empty<UserRoleBulkCheckUserUi>();
}

/// <summary>
/// Sends ids to checkBatch in chunks, tracks failures, and stops on request or after repeated
/// failed chunks.
/// </summary>
public static class UserRolesBulkCheckRunner
{
    public const int ChunkSize = 25;
    public const int MaxConsecutiveFailedBatches = 2;

    public static async Task<UserRolesBulkCheckOutcome> RunAsync(
        IEnumerable<int> accountIds,
        Func<int[], Task<UserRoleBulkCheckSummaryUi>> checkBatch,
        Func<int, int, Task>? onProgress = null,
        Func<bool>? isStopRequested = null)
    {
        ArgumentNullException.ThrowIfNull(accountIds);
        ArgumentNullException.ThrowIfNull(checkBatch);

        // Non-positive and duplicate ids are removed first, so Requested can be lower than the
        // number of ids passed in.
        var ids = accountIds.Where(id => id > 0).Distinct().ToArray();
        var answers = new Dictionary<int, UserRoleBulkCheckUserUi>();
        var failedIds = new HashSet<int>();
        System.Exception? firstError = null;
        var consecutiveFailures = 0;
        var processed = 0;
        var stopped = false;
        var aborted = false;

        foreach (var chunk in ids.Chunk(ChunkSize))
        {
            // Stop is checked only between chunks, so a chunk already sent always finishes.
            if (isStopRequested?.Invoke() ?? false)
            {
                stopped = true;
                break;
            }

            try
            {
                var summary = await checkBatch(chunk);
                // Any successful call resets the breaker, so it trips only on failures in a row.
                consecutiveFailures = 0;

                var requested = chunk.ToHashSet();
                // Only users from this chunk are kept, and the first answer for an id wins; a null
                // summary or user list counts the whole chunk as left out.
                foreach (var user in summary?.Users ?? new List<UserRoleBulkCheckUserUi>())
                    if (requested.Contains(user.AccountId))
                        answers.TryAdd(user.AccountId, user);

                foreach (var id in chunk.Where(id => !answers.ContainsKey(id)))
                    failedIds.Add(id);
            }
            catch (System.Exception ex) when (ex is not OperationCanceledException)
            {
                firstError ??= ex;
                failedIds.UnionWith(chunk);
                consecutiveFailures++;
                // With a threshold of 2, two failed chunks in a row end the run after progress is
                // reported.
                aborted = consecutiveFailures >= MaxConsecutiveFailedBatches;
            }

            // Counts ids sent, including failed ones, so progress reaches ids.Length only when
            // every chunk was sent.
            processed += chunk.Length;
            if (onProgress != null)
                await onProgress(processed, ids.Length);

            if (aborted)
                break;
        }

        var drifted = 0;
        var unverified = 0;
        var upToDate = 0;
        // Chunk-level failures are counted first; users answered with an Error are added in the
        // loop below.
        var failed = failedIds.Count;

        foreach (var user in answers.Values)
        {
            // Order matters: an error outranks issues, and issues outrank warnings.
            if (!string.IsNullOrEmpty(user.Error))
                failed++;
            else if (user.IssueCount > 0)
                drifted++;
            else if (user.WarningCount > 0)
                unverified++;
            else
                upToDate++;
        }

        return new UserRolesBulkCheckOutcome
        {
            Requested = ids.Length,
            Drifted = drifted,
            Unverified = unverified,
            UpToDate = upToDate,
            Failed = failed,
            NotProcessed = ids.Length - answers.Count - failedIds.Count,
            Stopped = stopped,
            Aborted = aborted,
            FirstError = firstError,
            Users = answers.Values.ToList()
        };
    }
}
