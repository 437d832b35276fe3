/*
 * Catalog filters numbered by position from None (0), split into groups by blank lines; for
 * example, ConsentPending is 5 and RiskNone is 9, so inserting a member shifts every later number.
 */
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings;

public enum AzureAppCatalogFilterUi
{
    None = 0,
    Approved,
    Review,
    Blocked,
    NewlyDiscovered,

    ConsentPending,
    ConsentApproved,
    ConsentDeclined,
    ConsentExpired,

    RiskNone,
    RiskLow,
    RiskMedium,
    RiskHigh,
    RiskCritical,

    Orphaned,
    InsecureRedirect,
    LongLivedSecret,
    ImplicitGrant,
    PublicClient,

    ConsentRiskHigh,
    ConsentRiskMedium,
    ConsentRiskLow,
    OrgWideConsent,
    ThirdPartyConsented,

    DormantHighRisk,
    Stale,
    NeverSignedIn,

    VerifiedPublisher,
    UnverifiedPublisher,
}
