namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Where an expiring credential belongs: an app registration or an enterprise application (service principal).
/// </summary>
public enum ApplicationResourceType
{
    Application,
    EnterpriseApplication
}
