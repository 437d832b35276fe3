namespace TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;

/// <summary>
/// Where a pending request about an organization user stands.
/// </summary>
public enum ActiveUserRequestStatus
{
    Pending,
    Approved,
    Declined
}
