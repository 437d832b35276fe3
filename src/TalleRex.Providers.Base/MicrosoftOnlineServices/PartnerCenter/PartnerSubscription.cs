namespace TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;

/// <summary>
/// A customer's subscription (or Azure plan entitlement) at the partner: offer, seats, dates and state;
/// StatusStr keeps the state as the source gave it.
/// </summary>
public class PartnerSubscription
{
    public string Id { get; set; }
    public string OfferId { get; set; }
    public string OfferName { get; set; }
    public string FriendlyName { get; set; }
    public int Quantity { get; set; }
    public string UnitType { get; set; }
    public DateTime CreationDate { get; set; }
    public DateTime EffectiveStartDate { get; set; }
    public DateTime CommitmentEndDate { get; set; }
    public SubscriptionStatus Status { get; set; }
    public string StatusStr { get; set; }
    public bool AutoRenewEnabled { get; set; }
    public BillingType BillingType { get; set; }
    public string OrderId { get; set; }
    public string PlanId { get; set; }
    public string Plan { get; set; }
    public string[] ErrorMessages { get; set; }
    public string Exception { get; set; }
}
