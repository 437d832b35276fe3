/*
 * User roles check status, from None (0) to CouldNotVerify (4).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
public enum UserRolesStatusUi 
{
	None, NotChecked, UpToDate, Issues, CouldNotVerify
}
