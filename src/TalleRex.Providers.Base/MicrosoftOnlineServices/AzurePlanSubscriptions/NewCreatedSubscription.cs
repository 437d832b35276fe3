namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;

/// <summary>
/// The subscription alias resource (Microsoft.Subscription/aliases) returned when a subscription is created; its properties hold subscriptionId and provisioningState.
/// </summary>
public class NewCreatedSubscription : AzureArmResource
{
}
