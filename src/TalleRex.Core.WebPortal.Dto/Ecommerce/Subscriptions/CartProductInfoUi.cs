/*
 * One cart entry with quantity, optional price and domains.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class CartProductInfoUi
{
    public int Qty { get; set; }
    public int ExistingPackageId { get; set; }
    /// <summary>
    /// True only when Domains has an element; a null array yields null &gt; 0, which is false.
    /// </summary>
    public bool IsDomain => Domains?.Length > 0;
    public int? PriceId { get; set; }
    public bool QtyReadonly { get; set; }

    public AddonDomainInfoUi[] Domains { get; set; } = Array.Empty<AddonDomainInfoUi>();
    public DateTime? MinBillingAt { get; set; }
    public ProductOverridenPriceUi OverridenPrice { get; set; } = new ProductOverridenPriceUi();
}
