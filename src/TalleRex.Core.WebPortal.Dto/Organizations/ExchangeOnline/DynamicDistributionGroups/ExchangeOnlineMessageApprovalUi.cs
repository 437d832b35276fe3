/*
 * Holds the moderation settings for a group identified by Id. These cover whether moderation is
 * on, the moderators, the senders who bypass moderation and which moderation notifications are
 * sent.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups
{
    public class ExchangeOnlineMessageApprovalUi
    {
        public Guid Id { get; set; }
        public bool ModerationEnabled { get; set; }
        public string DisplayName { get; set; }
        public EOAccount[] ModeratedBy { get; set; }
        public EOAccount[] BypassModerationFromSendersOrMembers { get; set; }
        public ExchangeOnlineTransportModerationNotificationFlagsUi SendModerationNotifications { get; set; }
    }
}
