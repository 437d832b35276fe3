namespace TalleRex.EnterpriseServer.Base.WindowsAgent.AzureIoT;

/// <summary>
/// Windows agent: device twin.
/// </summary>
public class DeviceTwin
{
    public bool IsOnline { get; set; }
}
