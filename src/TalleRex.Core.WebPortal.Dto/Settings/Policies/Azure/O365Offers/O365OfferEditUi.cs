namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;

/// <summary>
/// A Microsoft 365 offer as edited in the offers policy: identity, agreement type, offer page,
/// add-on flag and unit type, prices per currency and the resource groups it provisions.
/// </summary>
public class O365OfferEditUi
{
    public string OfferId { get; set; }
    public string DisplayName { get; set; }
    public O365AgreementTypeUi LicenseAgreementType { get; set; }
    public string OfferUrl { get; set; }
    public bool IsAddOn { get; set; }
    public string UnitType { get; set; }
    public bool AlwaysFullQuota { get; set; }
    public O365OfferPriceUi[] Prices { get; set; } = [];
    public O365ResourceGroupUi[] ResourceGroups { get; set; } = [];
}
