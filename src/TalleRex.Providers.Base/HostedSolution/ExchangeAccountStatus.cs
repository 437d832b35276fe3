namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Life-cycle state of an organization account.
/// </summary>
public enum ExchangeAccountStatus
{
    Active = 0,
    Pending,
    PendingDeletion,
    LockedByAdministrator
}
