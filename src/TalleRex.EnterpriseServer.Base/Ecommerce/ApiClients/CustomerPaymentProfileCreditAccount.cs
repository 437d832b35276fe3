namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// The credit account of a payment profile.
/// </summary>
public class CustomerPaymentProfileCreditAccount
{
    public string CreditAccountName { get; set; }
}
