namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device command info.
/// </summary>
public class DeviceCommandInfo
{
    public int ID { get; set; }
    /// <summary>
    /// 0 for a command sent to the device itself; otherwise the device user it is meant for.
    /// </summary>
    public int DeviceUserId { get; set; }
    /// <summary>
    /// The command's assembly-qualified type name (e.g. "TalleRex.EnterpriseServer.Base.WindowsAgent.Commands.InstallUpdatesCommand, TalleRex.EnterpriseServer.Base").
    /// </summary>
    public string? CommandType { get; set; }
    public string? SerializedContent { get; set; }
}
