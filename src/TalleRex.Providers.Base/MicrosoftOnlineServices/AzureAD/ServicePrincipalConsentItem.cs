namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Whether a service principal holds a tenant-wide (admin) delegated consent.
/// </summary>
public class ServicePrincipalConsentItem
{
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public bool AdminConsented { get; set; }
}
