namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// Whom the moderation notifications of a group go to (the SendModerationNotifications values), at the
/// numbers of the portal's ExchangeOnlineTransportModerationNotificationFlagsUi, which the server's mapper
/// casts to and from.
/// </summary>
public enum ExchangeOnlineDynamicDistributionGroupTransportModerationNotificationFlags
{
    Always = 0,
    Internal = 1,
    Never = 2,
}
