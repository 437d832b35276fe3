namespace TalleRex.EnterpriseServer.Base.Documentation.Access;

/// <summary>
/// Where an access grant stands.
/// </summary>
public enum AccessStatus
{
    Pending,
    RequestPending,
    Assigned,
    Accepted,
    Approved,
    Granted,
    Denied,
    MemberAuthorized,
}
