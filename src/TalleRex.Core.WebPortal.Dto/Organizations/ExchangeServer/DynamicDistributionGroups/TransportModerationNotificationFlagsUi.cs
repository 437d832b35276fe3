namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;

/// <summary>
/// Which senders receive moderation notices: the members of the provider's
/// ExchangeDynamicDistributionGroupTransportModerationNotificationFlags, which the server maps by name.
/// </summary>
public enum TransportModerationNotificationFlagsUi
{
    Never,
    Internal,
    Always
}
