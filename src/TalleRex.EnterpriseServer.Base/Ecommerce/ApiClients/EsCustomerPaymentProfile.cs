namespace TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;

/// <summary>
/// A customer's payment profile (card, bank account, ACH or credit account) with its billing address, as the
/// enterprise server stores it: the gateway's payment profile (the mapper hands it to the CustomerPaymentProfile
/// rules) with the stored row's id and the fields the gateway profile lacks.
/// </summary>
public class EsCustomerPaymentProfile : CustomerPaymentProfile
{
    public int Id { get; set; }
    public PaymentProfileType PaymentProfileType { get; set; }
    public string Address2 { get; set; }
    public string PhoneNumber2 { get; set; }
    public string SecondaryPhone { get; set; }
    public CustomerPaymentProfileCreditAccount CreditAccount { get; set; }

    /// <summary>The name the profile lists under (the portal's payment profile rows show it): its kind and masked number or name.</summary>
    public override string ToString() =>
        $"{PaymentProfileType} {CreditCard?.CardNumber ?? BankAccount?.AccountNumber ?? CreditAccount?.CreditAccountName}".Trim();
}
