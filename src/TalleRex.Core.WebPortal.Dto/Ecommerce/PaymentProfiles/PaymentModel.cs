/*
 * A payment of an amount through one of a user's payment profiles, with a comment.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;

public class PaymentModel
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public int PaymentProfileId { get; set; }
    public decimal Amount { get; set; }
    public string Comment { get; set; }
}
