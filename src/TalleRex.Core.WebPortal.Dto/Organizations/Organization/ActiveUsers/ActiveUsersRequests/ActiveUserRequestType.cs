namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.ActiveUsersRequests;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum ActiveUserRequestType
{
    ChangeSubscription,
    DeleteUser,
    NewUser,
}
