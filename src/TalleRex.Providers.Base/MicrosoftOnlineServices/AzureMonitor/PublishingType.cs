namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

/// <summary>
/// How far an alert template is published to the customers' Azure subscriptions.
/// </summary>
public enum PublishingType
{
    Undefined = 0,
    NotPublished,
    HalfPublished,
    FullPublished,
    Deleted,
    AccessDenied,
}
