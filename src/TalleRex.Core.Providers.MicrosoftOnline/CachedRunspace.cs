/*
 * Bundles a PowerShell runspace with its connection id, dedicated process and cache key, plus a
 * lock object for callers to share. Dispose closes the runspace first if it is open, then disposes
 * the runspace and the process.
 */
using System.Management.Automation.Runspaces;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public sealed class CachedRunspace(string key) : IDisposable
{
    private const int MaxLiveTimeInMinutes = 15;

    public Runspace? Runspace { get; set; }
    public Guid? ConnectionId { get; set; }
    public PowerShellProcessInstance? Process { get; set; }
    public string Key { get; set; } = key;

    public DateTimeOffset TimeOfExpiration { get; set; }

    /// <summary>
    /// Age is measured from when the object was constructed, not from TimeOfExpiration. It becomes
    /// true once more than 15 minutes have passed.
    /// </summary>
    public bool IsTooOld => DateTimeOffset.Now - TimeOfCreation > TimeSpan.FromMinutes(MaxLiveTimeInMinutes);

    public object LockObject { get; set; } = new();

    private DateTimeOffset TimeOfCreation { get; set; } = DateTimeOffset.Now;

    public CachedRunspace() : this(null!) { }

    public void Dispose()
    {
        // Close is called only on an Opened runspace. Dispose then runs in every case.
        if (Runspace?.RunspaceStateInfo.State == RunspaceState.Opened)
        {
            Runspace.Close();
        }

        Runspace?.Dispose();
        Process?.Dispose();
    }
}
