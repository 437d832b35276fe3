namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// The bank account of a payment profile.
/// </summary>
public class CustomerPaymentProfileBankAccount
{
    public string NameOnAccount { get; set; }
    public CustomerPaymentProfileBankAccountType? AccountType { get; set; }
    public string AbaRoutingNumber { get; set; }
    public string AccountNumber { get; set; }
    public string BankName { get; set; }
}
