namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device azure ad migration log info.
/// </summary>
public class DeviceAzureAdMigrationLogInfo
{
}
