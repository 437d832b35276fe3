namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One network adapter address of a device in a Defender device package (the same fields as a Defender
/// for Endpoint device's address).
/// </summary>
public class DefenderMachineIpAddress : WindowsDefenderMachineIpAddress
{
}
