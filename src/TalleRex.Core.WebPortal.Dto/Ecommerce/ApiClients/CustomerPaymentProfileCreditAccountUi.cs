/*
 * Holds only the name of a payment profile's credit account.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;

public class CustomerPaymentProfileCreditAccountUi
{
    public string CreditAccountName { get; set; }
}
