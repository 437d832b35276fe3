/*
 * One dormancy finding for a customer's app, with its last sign-in time, permissions and consent
 * risk level.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class AzureAppDormancyFindingUi
{
    public int LinkId { get; set; }
    public int ItemId { get; set; }
    public string CustomerName { get; set; }
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    /// <summary>
    /// Null when no sign-in time is present; SignInActivityKnown is stored as a separate flag, not
    /// derived from this value.
    /// </summary>
    public DateTime? LastSignInDateUtc { get; set; }
    public bool SignInActivityKnown { get; set; }
    public string HighRiskPermissions { get; set; }
    public byte? ConsentRiskLevel { get; set; }
}
