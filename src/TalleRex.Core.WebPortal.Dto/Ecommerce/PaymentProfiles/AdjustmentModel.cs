/*
 * A balance adjustment for a user, starting as Debit, with FileIds starting as an empty array
 * rather than null.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;

public class AdjustmentModel
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public decimal Amount { get; set; }
    public string Comment { get; set; }
    public AdjustmentType? AdjustmentType { get; set; } = PaymentProfiles.AdjustmentType.Debit;
    public int[] FileIds { get; set; } = Array.Empty<int>();
}
