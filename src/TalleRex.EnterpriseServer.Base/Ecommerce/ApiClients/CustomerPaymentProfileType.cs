namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// Whether a payment profile is an individual's or a business's.
/// </summary>
public enum CustomerPaymentProfileType
{
    Individual = 0,
    Business = 1,
}
