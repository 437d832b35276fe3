/*
 * Payment profile kinds numbered 0 to 7; None is 6, so a default value is BankAccount, not None.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;

public enum PaymentProfileTypeUi
{
    BankAccount = 0,
    CreditCard = 1,
    CreditAccount = 2,
    AchBankAccount = 3,
    ConnectWise = 4,
    PurchaseOrder = 5,
    None = 6,
    PayPal = 7
}
