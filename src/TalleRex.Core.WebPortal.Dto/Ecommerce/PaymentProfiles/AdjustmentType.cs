/*
 * Two adjustment directions: Debit is 0 and the default, and Credit is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;

public enum AdjustmentType
{
	Debit = 0,
	Credit = 1
}
