using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// Outcome of syncing a user's Microsoft 365 admin roles: the role set the user holds after the sync.
/// </summary>
public class O365UserRolesResult : ResultObject
{
    public O365UserRoles Value { get; set; }
}
