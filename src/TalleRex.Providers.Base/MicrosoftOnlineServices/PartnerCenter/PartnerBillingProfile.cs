namespace TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;

/// <summary>
/// The partner's own billing profile: its company, billing country and currency.
/// </summary>
public class PartnerBillingProfile
{
    public string Country { get; set; }
    public string CompanyName { get; set; }
    public string BillingCurrency { get; set; }
}
