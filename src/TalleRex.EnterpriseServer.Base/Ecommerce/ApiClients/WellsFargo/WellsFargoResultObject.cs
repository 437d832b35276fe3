namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;

/// <summary>
/// The answer of a Wells Fargo API call. No caller reads a member of it yet.
/// </summary>
public class WellsFargoResultObject
{
}
