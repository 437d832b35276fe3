/*
 * Lists eight permission kinds, numbered implicitly from RoleAccessType = 0 to Table = 7.
 */
namespace TalleRex.Base.Access
{
    public enum PeerPermType
    {
        RoleAccessType,
        Bool,
        ViewEdit,
        OnlyAdd,
        Full,
        Read,
        PublicAccess,
        Table
    }
}
