/*
 * A consent request for an app from a customer user, with its numeric status. Once decided, it
 * also records who decided, when and why.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class AzureConsentApprovalUi
{
    public int Id { get; set; }
    public string CustomerName { get; set; }
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public string RequestingUser { get; set; }
    public string RequestedPermissions { get; set; }
    public int Status { get; set; }
    public DateTime CreatedDateUtc { get; set; }
    /// <summary>
    /// The decision fields are nullable, so an undecided request can leave them null.
    /// </summary>
    public int? DecidedByUserId { get; set; }
    public string DecidedByName { get; set; }
    public DateTime? DecidedDateUtc { get; set; }
    public string DecisionComment { get; set; }
}
