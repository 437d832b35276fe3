namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// The payment gateway of a payment profile.
/// </summary>
public enum ProfileType
{
    Authorize = 0,
    WellsFargo = 1,
    ConnectWise = 2,
    Purchase = 3
}
