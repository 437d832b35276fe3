namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// App, blocked and pending-consent counts of one customer.
/// </summary>
public class AzureAppCustomerRollupInfo
{
    public int ItemId { get; set; }
    public string CustomerName { get; set; }
    public int AppCount { get; set; }
    public int BlockedCount { get; set; }
    public int PendingConsentCount { get; set; }
}
