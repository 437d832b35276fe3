using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;

/// <summary>
/// One row of the Office 365 offers table and the add-on offer lists. DisplayNameExtra is null for
/// offers without an extra name. Written from its callers.
/// </summary>
public class O365OfferRow
{
    public string OfferId { get; set; }
    public string DisplayName { get; set; }
    public string? DisplayNameExtra { get; set; }
    public string DisplayNameWithExternalExtra { get; set; }
    public O365AgreementTypeUi LicenseAgreementType { get; set; }
    public string TermDuration { get; set; }
    public string BillingPlan { get; set; }
    public string UnitType { get; set; }
    public bool IsAddOn { get; set; }
    public bool AlwaysFullQuota { get; set; }
    public bool IsPerpetual { get; set; }
    public bool IsNotAvailableForPurchase { get; set; }
    public List<O365ResourceGroupUi> ResourceGroups { get; set; } = new List<O365ResourceGroupUi>();
}
