namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.ActiveUsersRequests;

/// <summary>
/// Where a pending request about an organization user came from, as the data layer stores it
/// (PendingActiveUserRequests.Source: 1 self-service, 2 automatically, 3 manually).
/// </summary>
public enum ActiveUserRequestSource
{
    Selfservice = 1,
    Automatically = 2,
    Manually = 3
}
