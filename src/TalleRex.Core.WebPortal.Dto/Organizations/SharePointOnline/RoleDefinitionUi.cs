/*
 * SharePoint permission levels from FullControl (0) to ViewOnly (5), with Undefined last at 6.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
public enum RoleDefinitionUi
{
    FullControl = 0,
    Design,
    Edit,
    Contribute,
    Read,
    ViewOnly,
    Undefined,
}
