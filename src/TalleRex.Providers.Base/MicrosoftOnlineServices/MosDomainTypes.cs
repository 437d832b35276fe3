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
    // The type that the portal gives a domain added to the tenant: the domain pages then verify it as Authoritative.
    Authenticating = Authoritative,
    Unknown = 8
}
