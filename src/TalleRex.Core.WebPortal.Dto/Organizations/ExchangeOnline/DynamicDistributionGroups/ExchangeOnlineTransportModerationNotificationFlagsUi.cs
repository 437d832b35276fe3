/*
 * Three notification choices numbered 0 to 2, declared without [Flags], so one is picked at a
 * time.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;

public enum ExchangeOnlineTransportModerationNotificationFlagsUi
{
    Always = 0,
    Internal = 1,
    Never = 2
}
