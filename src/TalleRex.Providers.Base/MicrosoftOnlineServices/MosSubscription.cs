namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// A Microsoft Online (Partner Center) subscription of a tenant. OfferId is the portal's offer id
/// ("product/sku/term/billing" for New Commerce, the raw id for Azure). Quantity is the quantity
/// of the next term when one is scheduled, QuantityOrigin the current one.
/// </summary>
public class MosSubscription
{
    public Guid Id { get; set; }
    public string OfferId { get; set; }
    public string OfferUri { get; set; }
    public string OrderId { get; set; }
    public int Quantity { get; set; }
    public int QuantityOrigin { get; set; }
    public MosSubscriptionState State { get; set; }
    public string SuspensionReason { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string NameChain { get; set; }
    public string ProductIdSkuId { get; set; }
    public string FriendlyName { get; set; }
    public bool IsTrial { get; set; }
    public string SkuUri { get; set; }
    public string TermDuration { get; set; }
    public DateTime? CancellationAllowedUntilDate { get; set; }
    public bool AutoRenewEnabled { get; set; }
    public bool IsRenewing { get; set; }
    public string ProductType { get; set; }
    public Guid Payer { get; set; }
    public RefundableQuantity[] RefundableQuantities { get; set; } = Array.Empty<RefundableQuantity>();
}
