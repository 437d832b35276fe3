namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// A payment profile of a customer profile at the payment gateway.
/// </summary>
public class CustomerPaymentProfile
{
    public string CustomerPaymentProfileId { get; set; }
    public CustomerPaymentProfileType CustomerType { get; set; }
    public ProfileType ProfileType { get; set; }
    public bool DefaultPaymentProfile { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Company { get; set; }
    public string Address { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public string Country { get; set; }
    public string Phone { get; set; }
    public string Fax { get; set; }
    public CustomerPaymentProfileCreditCard? CreditCard { get; set; }
    public CustomerPaymentProfileBankAccount? BankAccount { get; set; }
    public WellsFargo.BankInformation ACHBankAccount { get; set; }
}
