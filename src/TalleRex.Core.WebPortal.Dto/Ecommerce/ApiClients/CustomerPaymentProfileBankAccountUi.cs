/*
 * Bank account fields of a customer payment profile; the nullable AccountType starts at Checking
 * until set to another value or null.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;

public class CustomerPaymentProfileBankAccountUi
{
    public string NameOnAccount { get; set; }
    public CustomerPaymentProfileBankAccountTypeUi? AccountType { get; set; } = CustomerPaymentProfileBankAccountTypeUi.Checking;
    public string AbaRoutingNumber { get; set; }
    public string AccountNumber { get; set; }
    public string BankName { get; set; }
}
