namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One network adapter address of a Defender for Endpoint device.
/// </summary>
public class WindowsDefenderMachineIpAddress
{
    public string IpAddress { get; set; }
    public string MacAddress { get; set; }
    public string OperationalStatus { get; set; }
    public string Type { get; set; }
}
