/*
 * Push run state: Running (0), Completed (1) or Failed (2).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
public enum UserRoleTemplatePushStateUi
{
	Running,
	Completed,
	Failed,
}
