namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Where an expiring credential sits: on an app registration or on an enterprise application
/// (service principal).
/// </summary>
public enum ApplicationResourceType
{
    Application,
    EnterpriseApplication
}
