namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The primary user of an Intune managed device.
/// </summary>
public class ManagedDevicePrimaryUser
{
    public string UserId { get; set; }
    public string UserPrincipalName { get; set; }
}
