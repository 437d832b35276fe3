namespace TalleRex.EnterpriseServer.Base.DomainRegistrar;

/// <summary>
/// A domain registered through the domain registrar for a package. No caller reads a member of it yet.
/// </summary>
public class DomainRegistrarDomain
{
}
