namespace TalleRex.EnterpriseServer.Code.RemoteDesktopServices;

/// <summary>
/// Checks that RDS collections, servers and sessions named in a request belong to the caller's organization.
/// Handed to esRemoteDesktopServicesController, which calls none of its members yet.
/// </summary>
public interface IRdsResourceOwnershipValidator
{
}
