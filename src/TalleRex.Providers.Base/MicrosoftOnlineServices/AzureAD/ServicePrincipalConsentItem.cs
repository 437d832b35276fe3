namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One service principal and whether an admin granted it tenant-wide consent.
/// </summary>
public class ServicePrincipalConsentItem
{
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public bool AdminConsented { get; set; }
}
