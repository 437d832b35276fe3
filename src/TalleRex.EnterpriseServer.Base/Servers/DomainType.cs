namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// What kind of domain a space holds.
/// </summary>
public enum DomainType
{
    Domain = 0,
    Subdomain = 1,
    ProviderSubDomain = 2,
    DomainPointer = 3
}
