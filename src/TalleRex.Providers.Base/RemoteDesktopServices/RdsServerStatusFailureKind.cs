namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// Why the status of an RDS server could not be read.
/// </summary>
public enum RdsServerStatusFailureKind
{
    ServiceNotResolved = 0,
    ManagedServerFailed = 1,
    RemoteCommandFailed = 2
}
