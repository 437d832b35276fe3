namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// How a Microsoft 365 domain authenticates: Graph's authenticationType (Managed, Federated)
/// and the portal's own states (shared by name with MosDomainTypesUi).
/// </summary>
public enum MosDomainTypes
{
    None,
    Managed,
    Federated,
    Authoritative,
    NotSet,
    Unsupported,
    AzureDs,
    Authenticating,
    Unknown
}
