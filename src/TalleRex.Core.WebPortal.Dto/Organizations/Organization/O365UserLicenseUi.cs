/*
 * One license assigned to an account, with its SKU, offer and flags, and its service plans as
 * O365LicenseServicePlanUi entries. The plan list starts empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class O365UserLicenseUi
{
    public int Id { get; set; }
    public string? DisplayNameExtraSuffix { get; set; }
    public int ItemId { get; set; }
    public int AccountId { get; set; }
    public Guid SkuId { get; set; }
    public string? OfferId { get; set; }
    public string? Name { get; set; }
    public bool IsAddon { get; set; }
    public bool IsExternal { get; set; }
    public string? OfferUrl { get; set; }
    public List<O365LicenseServicePlanUi> ServicePlans { get; set; } = [];
}
