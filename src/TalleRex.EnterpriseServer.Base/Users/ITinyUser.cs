namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// What a full <see cref="UserInfo"/> and a <see cref="TinyUser"/> both tell about a user: enough to place it in the
/// account tree and check its role.
/// </summary>
public interface ITinyUser
{
    int UserId { get; }
    UserRole Role { get; }
    string UserName { get; }
    bool IsPeer { get; }
}
