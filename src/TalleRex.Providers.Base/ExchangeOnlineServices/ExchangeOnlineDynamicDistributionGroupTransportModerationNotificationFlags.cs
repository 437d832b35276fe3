namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// Whom the moderation notifications of a group go to (the SendModerationNotifications values).
/// </summary>
public enum ExchangeOnlineDynamicDistributionGroupTransportModerationNotificationFlags
{
    Never,
}
