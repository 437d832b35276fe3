namespace TalleRex.Core.WebPortal.Dto.Users;

/// <summary>
/// The access levels a peer role's module holds in <see cref="PeerRoleModuleUi.AccessType"/>, the numbers the
/// portal server's PeerRoleService stores for a module's ticks (view 1, edit 2, create 22, delete 50). They rise with
/// the access, so the peer role editor reads a stored level back with plain comparisons (View, Edit and Create
/// grant from their number up; All is delete). Constants of the stored number, since the editor compares them with it.
/// </summary>
public static class PeerRoleAccessTypeUi
{
    public const int None = 0;
    public const int View = 1;
    public const int Edit = 2;
    public const int Create = 22;
    public const int All = 50;
}
