/*
 * Shows an organization item's optional Azure billing start date and whether Azure invoices exist.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class AzureBillingStartDateUi
{
    public int OrganizationItemId { get; set; }
    public string OrganizationName { get; set; }
    public DateTime? StartDate { get; set; }
    public bool HasAzureInvoices { get; set; }
}
