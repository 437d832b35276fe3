/*
 * A request to set an organization item's Azure billing start date, with a reason.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class AzureBillingStartDateModel
{
    public int UserId { get; set; }
    public int OrganizationItemId { get; set; }
    public DateTime? StartDate { get; set; }
    public string Reason { get; set; }
}
