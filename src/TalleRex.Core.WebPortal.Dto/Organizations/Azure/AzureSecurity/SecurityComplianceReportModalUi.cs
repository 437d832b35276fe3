/*
 * Collects a report request: who to notify, either by address or by notification group ids, and
 * which report sections to include, each as a separate flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public class SecurityComplianceReportModalUi
{
    public string? EmailAddressToNotify { get; set; }

    public int[] NotificationGroupIds { get; set; } = [];

    public bool IncludeMfaReport { get; set; }
    public bool IncludeMfaReportAllUsers { get; set; }
    public bool IncludeNotJoinedOfAzureAdReport { get; set; }
    public bool IncludeIntuneNotJoinedReport { get; set; }
    public bool IncludeIntuneNotCompliantReport { get; set; }
    public bool IncludeEmsComplianceReport { get; set; }
    public bool IncludeRiskyUsersReport { get; set; }

    /// <summary>
    /// A day count with no range check, which is 0 if the caller never sets it.
    /// </summary>
    public int GetRiskyDataStartWithinLastXDays { get; set; }

    public bool IncludeSecurityRecommendationsReport { get; set; }
    public bool IncludeIncidentsReport { get; set; }
    public bool IncludeAiSecurityPostureAnalysis { get; set; }
}
