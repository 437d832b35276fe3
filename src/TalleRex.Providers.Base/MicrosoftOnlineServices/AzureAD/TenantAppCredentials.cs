namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The client id and secret of the application registered in a customer tenant.
/// </summary>
public class TenantAppCredentials
{
    public string AppId { get; set; }
    public string AppSecret { get; set; }
}
