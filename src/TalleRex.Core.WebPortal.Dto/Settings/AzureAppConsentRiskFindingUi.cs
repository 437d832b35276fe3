/*
 * One consent-risk finding for an app tied to a customer, with its risk level, its high-risk
 * permissions as a single string and its consent flags.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class AzureAppConsentRiskFindingUi
{
    public int LinkId { get; set; }
    public int ItemId { get; set; }
    public string CustomerName { get; set; }
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    /// <summary>
    /// A nullable byte, so a finding may carry no risk level at all.
    /// </summary>
    public byte? ConsentRiskLevel { get; set; }
    public string HighRiskPermissions { get; set; }
    public bool HasAllPrincipalsGrant { get; set; }
    public bool IsThirdParty { get; set; }
    public bool AdminConsented { get; set; }
}
