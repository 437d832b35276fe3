
/*
 * Why an RDS server status check failed, numbered 0 to 2.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;
public enum RdsServerStatusFailureKindUi
{
	ServiceNotResolved = 0,
	ManagedServerFailed = 1,
	RemoteCommandFailed = 2
}
