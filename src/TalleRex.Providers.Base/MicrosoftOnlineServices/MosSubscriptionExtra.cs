namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// A subscription with the SKU (provisioning) id looked up for it. The copy constructor takes
/// every value of the subscription and leaves SkuId empty until the lookup sets it.
/// </summary>
public class MosSubscriptionExtra : MosSubscription
{
    public MosSubscriptionExtra()
    {
    }

    public MosSubscriptionExtra(MosSubscription source)
    {
        Id = source.Id;
        OfferId = source.OfferId;
        OfferUri = source.OfferUri;
        OrderId = source.OrderId;
        Quantity = source.Quantity;
        QuantityOrigin = source.QuantityOrigin;
        State = source.State;
        SuspensionReason = source.SuspensionReason;
        StartDate = source.StartDate;
        EndDate = source.EndDate;
        NameChain = source.NameChain;
        ProductIdSkuId = source.ProductIdSkuId;
        FriendlyName = source.FriendlyName;
        IsTrial = source.IsTrial;
        SkuUri = source.SkuUri;
        TermDuration = source.TermDuration;
        CancellationAllowedUntilDate = source.CancellationAllowedUntilDate;
        AutoRenewEnabled = source.AutoRenewEnabled;
        IsRenewing = source.IsRenewing;
        ProductType = source.ProductType;
        Payer = source.Payer;
        RefundableQuantities = source.RefundableQuantities;
    }

    public string SkuId { get; set; } = string.Empty;
}
