namespace TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;

/// <summary>
/// Where a pending request about an organization user came from (the callers name no member yet).
/// </summary>
public enum ActiveUserRequestSource
{
}
