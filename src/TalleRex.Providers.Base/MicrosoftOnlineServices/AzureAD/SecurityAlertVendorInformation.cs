namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The product that raised a security alert (provider, its version and sub-provider, vendor).
/// </summary>
public class SecurityAlertVendorInformation
{
    public string Provider { get; set; }
    public string ProviderVersion { get; set; }
    public string SubProvider { get; set; }
    public string Vendor { get; set; }
}
