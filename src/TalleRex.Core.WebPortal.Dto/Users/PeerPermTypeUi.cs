/*
 * Peer permission kinds numbered 0-7; default(PeerPermTypeUi) is RoleAccessType.
 */
namespace TalleRex.Core.WebPortal.Dto.Users;

public enum PeerPermTypeUi
{
    RoleAccessType = 0,
    Bool = 1,
    ViewEdit = 2,
    OnlyAdd = 3,
    Full = 4,
    Read = 5,
    PublicAccess = 6,
    Table = 7,
}
