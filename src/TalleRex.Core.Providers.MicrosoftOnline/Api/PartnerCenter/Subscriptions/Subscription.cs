using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Invoices;
using TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Offers;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.PartnerCenter.Subscriptions;

/// <summary>
/// A customer subscription as the partner API reads and patches it.
/// </summary>
[JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
public class Subscription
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
    public DateTime? CommitmentEndDateTime { get; set; }
    public DateTime? CancellationAllowedUntilDate { get; set; }
    public SubscriptionStatus Status { get; set; }
    public IEnumerable<string> SuspensionReasons { get; set; }
    public bool AutoRenewEnabled { get; set; }
    public bool IsTrial { get; set; }
    public BillingType BillingType { get; set; }
    public BillingCycleType BillingCycle { get; set; }
    public string TermDuration { get; set; }
    public string OrderId { get; set; }
    public ItemType ProductType { get; set; }
    public SubscriptionRefundableQuantity RefundableQuantity { get; set; }
    public ScheduledAction[] ScheduledActions { get; set; }
    public ScheduledNextTermInstructions ScheduledNextTermInstructions { get; set; }
    public SubscriptionLinks Links { get; set; } = new();
}
