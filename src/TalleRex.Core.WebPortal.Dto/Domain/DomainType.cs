namespace TalleRex.Core.WebPortal.Dto.Domain;

/// <summary>
/// Domain is zero, so an unset value reads as a plain domain.
/// </summary>
public enum DomainType
{
    Domain = 0,
    Subdomain = 1,
    ProviderSubDomain = 2,
    DomainPointer = 3,
    // The name the domain pages use for a (top-level) domain.
    MainDomain = Domain
}
