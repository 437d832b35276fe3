/*
 * Holds three optional id lists: shadow group ids as ints, and PIM Entra role and group ids as
 * strings; each may be null.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;

public class PrivilegeIdentitiesUi
{
    public List<int>? ShadowGroupsIds { get; set; }
    public string[]? PimEntraRoleIds { get; set; }
    public string[]? PimEntraGroupIds { get; set; }
}
