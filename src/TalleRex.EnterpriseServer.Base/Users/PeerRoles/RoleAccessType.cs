namespace TalleRex.EnterpriseServer.Base.Users.PeerRoles;

/// <summary>
/// Access level of a peer role on a module; the same members and values as RoleAccessTypeUi:
/// each level includes the bits of the levels before it (Delete is 15: View 1, Edit 3, Add 7).
/// </summary>
[Flags]
public enum RoleAccessType
{
    None = 0,
    View = 1 << 0,
    Edit = View | 1 << 1,
    Add = Edit | 1 << 2,
    Delete = Add | 1 << 3,
    All = Delete,
    Deny = None,
    Allow = View
}
