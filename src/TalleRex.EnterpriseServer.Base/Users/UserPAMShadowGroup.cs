namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// A user's membership of one shadow group of the organization's PAM service.
/// </summary>
public class UserPAMShadowGroup
{
    public int ServicePAMShadowGroupId { get; set; }
}
