namespace TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;

/// <summary>
/// A payment profile of a customer profile at the payment gateway (CustomerProfileUi.PaymentProfiles):
/// the twin of the Enterprise Server's CustomerPaymentProfile, with the members that the server's mappers
/// copy from it.
/// </summary>
public class CustomerPaymentProfileUi
{
    public string CustomerPaymentProfileId { get; set; }
    public CustomerPaymentProfileTypeUi? CustomerType { get; set; }
    public ProfileTypeUi ProfileType { get; set; }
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
    public CustomerPaymentProfileCreditCardUi CreditCard { get; set; }
    public CustomerPaymentProfileBankAccountUi BankAccount { get; set; }
    public BankInformationUi ACHBankAccount { get; set; }
}
