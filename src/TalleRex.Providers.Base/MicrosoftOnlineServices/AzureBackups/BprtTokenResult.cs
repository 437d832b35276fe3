namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// A bulk enrollment token (BPRT) that the provider's GenerateBprtToken created for a tenant: the
/// token, when it expires and the package user it was issued for, the values the organization's
/// OrganizationO365SettingsAzureBulkToken keeps.
/// </summary>
public class BprtTokenResult
{
    public string Token { get; set; }
    public DateTime ExpirationDate { get; set; }
    public string PackageUserUpn { get; set; }
}
