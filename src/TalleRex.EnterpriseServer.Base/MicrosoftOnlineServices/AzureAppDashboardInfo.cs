using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// Counts for the app dashboard, with the per-customer rollups and the findings lists.
/// </summary>
public class AzureAppDashboardInfo
{
    public int TotalApps { get; set; }
    public int TotalCustomers { get; set; }
    public int NewlyDiscoveredApps { get; set; }
    public int PendingConsents { get; set; }
    public int ApprovedConsents { get; set; }
    public int DeclinedConsents { get; set; }
    public int ExpiredConsents { get; set; }
    public int ApprovedApps { get; set; }
    public int ReviewApps { get; set; }
    public int BlockedApps { get; set; }
    public int RiskNone { get; set; }
    public int RiskLow { get; set; }
    public int RiskMedium { get; set; }
    public int RiskHigh { get; set; }
    public int RiskCritical { get; set; }
    public int OrphanedApps { get; set; }
    public int InsecureRedirectApps { get; set; }
    public int ImplicitGrantApps { get; set; }
    public int PublicClientFallbackApps { get; set; }
    public int LongLivedSecretApps { get; set; }
    public int ConsentRiskHigh { get; set; }
    public int ConsentRiskMedium { get; set; }
    public int ConsentRiskLow { get; set; }
    public int OrgWideConsentApps { get; set; }
    public int ThirdPartyConsentedApps { get; set; }
    public int DormantHighRiskApps { get; set; }
    public int StaleApps { get; set; }
    public int NeverSignedInApps { get; set; }
    public int VerifiedPublisherApps { get; set; }
    public int UnverifiedPublisherApps { get; set; }
    public List<AzureAppCustomerRollupInfo> CustomerRollups { get; set; } = new();
    public List<AzureAppHygieneFindingInfo> HygieneFindings { get; set; } = new();
    public List<AzureAppConsentRiskFindingInfo> ConsentRiskFindings { get; set; } = new();
    public List<AzureAppDormancyFindingInfo> DormancyFindings { get; set; } = new();
    public List<AzureAppPublisherFindingInfo> PublisherFindings { get; set; } = new();
}
