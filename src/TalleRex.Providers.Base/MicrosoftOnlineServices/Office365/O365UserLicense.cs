namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A Microsoft 365 license (SKU) of a user, with its service plans.
/// </summary>
public class O365UserLicense
{
    public int Id { get; set; }
    public int ItemId { get; set; }
    public int AccountId { get; set; }
    public Guid SkuId { get; set; }
    public string OfferId { get; set; }
    public string Name { get; set; }
    public bool IsAddon { get; set; }
    public bool IsExternal { get; set; }
    public string OfferUrl { get; set; }
    public List<O365LicenseServicePlan> ServicePlans { get; set; } = new List<O365LicenseServicePlan>();
    public List<O365ResourceGroup> ResourceGroups { get; set; }
}
