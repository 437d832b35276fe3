/*
 * Bank account kinds numbered 0 to 2; Checking is 0 and the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;

public enum CustomerPaymentProfileBankAccountTypeUi
{
    Checking = 0,
    Savings = 1,
    BusinessChecking = 2
}
