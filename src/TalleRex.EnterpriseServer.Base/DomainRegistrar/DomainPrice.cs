namespace TalleRex.EnterpriseServer.Base.DomainRegistrar;

/// <summary>
/// The price of a domain at the domain registrar. No caller reads a member of it yet.
/// </summary>
public class DomainPrice
{
}
