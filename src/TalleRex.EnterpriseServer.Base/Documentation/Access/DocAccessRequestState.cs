namespace TalleRex.EnterpriseServer.Base.Documentation.Access;

/// <summary>
/// Where a request for access to a documentation item stands when an approver opens it.
/// </summary>
public enum DocAccessRequestState
{
    Valid,
    Invalid,
    Expired,
    AccessGranted
}
