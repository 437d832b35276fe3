namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Network;

/// <summary>
/// One IP configuration of an Azure network interface.
/// </summary>
public class AzureNicIpConfiguration
{
    public string Id { get; set; }
    public string Name { get; set; }
    public AzureNicIpConfigurationProperties Properties { get; set; }
}
