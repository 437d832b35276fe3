namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// The credit card of a payment profile.
/// </summary>
public class CustomerPaymentProfileCreditCard
{
    public string CardNumber { get; set; }
    public int ExpirationDateYear { get; set; }
    public MonthCode? ExpirationDateMonth { get; set; }
    public string CardCode { get; set; }
}
