namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A device managed by Intune.
/// </summary>
public class AadManagedDevice
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public bool IsCompliant { get; set; }
    public AadManagedDeviceOwnerType OwnerType { get; set; }
    public string UserId { get; set; }
    public string UserPrincipalName { get; set; }
    public DateTimeOffset? LastSyncDateTime { get; set; }
    public string AzureAdDeviceId { get; set; }
}
