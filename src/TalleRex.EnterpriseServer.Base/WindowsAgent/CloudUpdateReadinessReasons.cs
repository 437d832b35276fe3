namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Why a device is not ready for cloud-managed updates; numbers match the portal's enum.
/// </summary>
public enum CloudUpdateReadinessReasons
{
    None,
}
