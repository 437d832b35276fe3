namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// A customer's payment profile (card, bank account, ACH or credit account) with its billing address.
/// </summary>
public class EsCustomerPaymentProfile
{
    public int Id { get; set; }
    public string CustomerPaymentProfileId { get; set; }
    public ProfileType ProfileType { get; set; }
    public PaymentProfileType PaymentProfileType { get; set; }
    public bool DefaultPaymentProfile { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Company { get; set; }
    public string Address { get; set; }
    public string Address2 { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Zip { get; set; }
    public string Country { get; set; }
    public string Phone { get; set; }
    public string PhoneNumber2 { get; set; }
    public string SecondaryPhone { get; set; }
    public string Fax { get; set; }
    public CustomerPaymentProfileCreditCard CreditCard { get; set; }
    public CustomerPaymentProfileBankAccount BankAccount { get; set; }
    public WellsFargo.BankInformation ACHBankAccount { get; set; }
    public CustomerPaymentProfileCreditAccount CreditAccount { get; set; }
    public CustomerPaymentProfileType? CustomerType { get; set; }
}
