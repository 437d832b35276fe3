namespace TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;

/// <summary>
/// What a pending request asks to do to an organization user: change (update) it, disable it, or make it (NewUser).
/// </summary>
public enum ActiveUserRequestType
{
    ChangeSubscription,
    DeleteUser,
    NewUser
}
