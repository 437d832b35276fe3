namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;

/// <summary>
/// The credentials of the Wells Fargo API. No caller reads a member of it yet.
/// </summary>
public class WellsFargoCredentials
{
}
