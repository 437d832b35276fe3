namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// A request to approve admin consent for an Azure app in a customer's tenant, and the decision
/// taken on it.
/// </summary>
public class AzureAppConsentApprovalRequestInfo
{
    public int Id { get; set; }
    public string CustomerName { get; set; }
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public string RequestingUser { get; set; }
    public string RequestedPermissions { get; set; }
    public int Status { get; set; }
    public DateTime CreatedDateUtc { get; set; }
    public int? DecidedByUserId { get; set; }
    public string DecidedByName { get; set; }
    public DateTime? DecidedDateUtc { get; set; }
    public string DecisionComment { get; set; }
}
