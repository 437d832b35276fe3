/*
 * Full edit form for a payment profile: it inherits address and phone fields from
 * AddressWithPhonesUi and adds owner names, company and a default flag.
 */
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;
using TalleRex.Core.WebPortal.Dto.Shared.Address;

namespace TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;

public class PaymentProfileModel: AddressWithPhonesUi
{
    public int Id { get; set; }
    public string CustomerPaymentProfileId { get; set; }
    public ProfileTypeUi ProfileType { get; set; }
    public bool DefaultPaymentProfile { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Company { get; set; }
    /// <summary>
    /// Card, bank account, ACH bank and credit account sections sit side by side; nothing in this
    /// class ties one of them to ProfileType.
    /// </summary>
    public CustomerPaymentProfileCreditCardUi CreditCard { get; set; }
    public CustomerPaymentProfileBankAccountUi BankAccount { get; set; }
    public BankInformationUi ACHBankAccount { get; set; }
    public CustomerPaymentProfileCreditAccountUi CreditAccount { get; set; }
    public CustomerPaymentProfileTypeUi? CustomerType { get; set; } = CustomerPaymentProfileTypeUi.Individual;
}
