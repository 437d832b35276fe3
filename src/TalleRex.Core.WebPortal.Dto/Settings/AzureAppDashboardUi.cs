/*
 * Aggregates the app dashboard: headline totals; counts by consent state, approval state, risk
 * level and hygiene issue; and lists of the per-customer and per-finding rows behind them. The
 * counts are plain ints that default to zero. Each list starts empty, so it can be enumerated
 * without a null check unless null is assigned.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings;

public class AzureAppDashboardUi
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

    /// <summary>
    /// Counts by risk level, running from none to critical.
    /// </summary>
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

    /// <summary>
    /// Consent-risk counts are kept apart from the RiskNone to RiskCritical counts above and have
    /// no bucket for none.
    /// </summary>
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

    /// <summary>
    /// Each list is initialised with new(), so a dashboard built without data holds empty lists
    /// rather than null.
    /// </summary>
    public List<AzureAppCustomerRollupUi> CustomerRollups { get; set; } = new();
    public List<AzureAppHygieneFindingUi> HygieneFindings { get; set; } = new();
    public List<AzureAppConsentRiskFindingUi> ConsentRiskFindings { get; set; } = new();
    public List<AzureAppDormancyFindingUi> DormancyFindings { get; set; } = new();
    public List<AzureAppPublisherFindingUi> PublisherFindings { get; set; } = new();
}
