/*
 * Details of one transaction held as strings, except the decimal AuthAmount; SubmitTime is also
 * kept as text.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class TransactionDetailsUi
{
    public string Id { get; set; }
    public string AuthCode { get; set; }
    public decimal AuthAmount { get; set; } 
    public string ResponseReasonDescription { get; set; }
    public string SubmitTime { get; set; }
    public string Status { get; set; }
}
