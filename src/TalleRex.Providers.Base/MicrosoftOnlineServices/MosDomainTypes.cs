namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// How a domain is set up in Microsoft Online Services (Microsoft 365).
/// </summary>
public enum MosDomainTypes
{
    Authoritative,
    NotSet,
    Unsupported,
    None,
    Managed,
    Federated,
    AzureDs,
    Authenticating,
    Unknown
}
