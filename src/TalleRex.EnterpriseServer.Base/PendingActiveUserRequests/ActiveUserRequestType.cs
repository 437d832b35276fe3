namespace TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;

/// <summary>
/// What a pending request asks to do to an organization user.
/// </summary>
public enum ActiveUserRequestType
{
    ChangeSubscription,
    DeleteUser
}
