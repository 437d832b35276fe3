namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;

/// <summary>
/// An Azure entitlement (an Azure subscription) under a customer's Azure plan in Partner Center;
/// Status is Partner Center's ("active", "disabled", ...).
/// </summary>
public class AzurePlanEntitlement
{
    public string Id { get; set; }
    public string FriendlyName { get; set; }
    public string SubscriptionId { get; set; }
    public string Status { get; set; }
}
