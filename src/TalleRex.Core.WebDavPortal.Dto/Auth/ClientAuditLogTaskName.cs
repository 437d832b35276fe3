/*
 * Task names for client audit logging, numbered 0 to 2 from Login.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
	public enum ClientAuditLogTaskName
	{
		Login,
		UnhandledError,
		SpinnerError
	}
}
