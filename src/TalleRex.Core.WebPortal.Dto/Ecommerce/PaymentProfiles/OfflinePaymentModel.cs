/*
 * An offline payment against a user's payment profile, with attached FileIds that start as an
 * empty array.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;

public class OfflinePaymentModel
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public int PaymentProfileId { get; set; }
    public decimal Amount { get; set; }
    public string Comment { get; set; }
    public int[] FileIds { get; set; } = Array.Empty<int>();
}
