/*
 * One list row per payment profile: its type and name, plus the same four method sections the edit
 * model carries, any of which may be null.
 */
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;

namespace TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;

public class PaymentProfileRow
{
    public int Id { get; set; }
    public PaymentProfileTypeUi PaymentProfileType { get; set; }
    public string Name { get; set; }
    public CustomerPaymentProfileCreditCardUi CreditCard { get; set; }
    public CustomerPaymentProfileBankAccountUi BankAccount { get; set; }
    public BankInformationUi ACHBankAccount { get; set; }
    public CustomerPaymentProfileCreditAccountUi CreditAccount { get; set; }
}
