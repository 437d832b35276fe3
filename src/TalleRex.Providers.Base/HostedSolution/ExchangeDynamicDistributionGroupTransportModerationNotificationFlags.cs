namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// SendModerationNotifications of Set-DynamicDistributionGroup.
/// </summary>
public enum ExchangeDynamicDistributionGroupTransportModerationNotificationFlags
{
    Never,
    Internal,
    Always
}
