namespace TalleRex.EnterpriseServer.Code.RemoteDesktopServices;

/// <summary>
/// The ownership checks of RDS collections, servers and sessions for esRemoteDesktopServicesController. Its interface
/// has no members yet (the controller calls none): the service's own members check that the organization named is the
/// caller's, so this class only gives the controller its dependency.
/// </summary>
public class RdsResourceOwnershipValidator : IRdsResourceOwnershipValidator
{
}
