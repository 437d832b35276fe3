using TalleRex.Base.Access;

namespace TalleRex.Core.WebPortal.Server.Common;

/// <summary>
/// Grants that server controllers name by area (Perms.Users.ChangeUserStatus) rather than by their PeerPerm member.
/// </summary>
public static class Perms
{
    public static class Users
    {
        public const PeerPerm ChangeUserStatus = PeerPerm.UserChangeStatus;
    }
}
