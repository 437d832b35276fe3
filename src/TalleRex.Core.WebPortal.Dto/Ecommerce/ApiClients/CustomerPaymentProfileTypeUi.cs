/*
 * Two profile holder kinds: Individual is 0 and the default, and Business is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;

public enum CustomerPaymentProfileTypeUi
{
    Individual = 0,
    Business = 1
}
