namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// A change of an organization user's state that is scheduled for a later date, and its progress.
/// </summary>
public enum ScheduledUserState
{
    Activated,
    Deactivated,
    Enabled,
    Disabled,
    Activating,
    Deactivating,
    Disable,
    Enable,
}
