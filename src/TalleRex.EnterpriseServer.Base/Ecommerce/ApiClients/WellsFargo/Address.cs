namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients.WellsFargo;

/// <summary>
/// The address of a bank. No caller reads a member of it yet.
/// </summary>
public class Address
{
}
