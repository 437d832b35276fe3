namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One network adapter address of a device in a Defender device package.
/// </summary>
public class DefenderMachineIpAddress
{
    public string IpAddress { get; set; }
    public string MacAddress { get; set; }
    public string OperationalStatus { get; set; }
    public string Type { get; set; }
}
