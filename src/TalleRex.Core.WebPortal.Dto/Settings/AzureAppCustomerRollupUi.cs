/*
 * Per-customer totals of apps, blocked apps and pending consents, keyed by ItemId.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class AzureAppCustomerRollupUi
{
    public int ItemId { get; set; }
    public string CustomerName { get; set; }
    public int AppCount { get; set; }
    public int BlockedCount { get; set; }
    public int PendingConsentCount { get; set; }
}
