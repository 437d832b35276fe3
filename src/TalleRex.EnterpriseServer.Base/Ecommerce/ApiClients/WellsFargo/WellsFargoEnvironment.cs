namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;

/// <summary>
/// The Wells Fargo API environment that a call goes to. No caller names a member of it yet.
/// </summary>
public enum WellsFargoEnvironment
{
}
