namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

/// <summary>
/// The members of the providers' MosDomainTypes, which the server's mappers convert to and from by name.
/// </summary>
public enum MosDomainTypesUi
{
    Authoritative,
    NotSet,
    Unsupported,
    None,
    Managed,
    Federated,
    AzureDs,
    Authenticating,
    Unknown,
}
