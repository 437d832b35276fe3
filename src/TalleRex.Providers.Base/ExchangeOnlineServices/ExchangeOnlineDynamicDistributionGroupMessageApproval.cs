using System;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The moderation settings of a dynamic distribution group (Get-/Set-DynamicDistributionGroup).
/// </summary>
public class ExchangeOnlineDynamicDistributionGroupMessageApproval
{
    public Guid Id { get; set; }
    public string DisplayName { get; set; }
    public bool ModerationEnabled { get; set; }
    public List<ExchangeOnlineAccount> ModeratedBy { get; set; }
    public List<ExchangeOnlineAccount> BypassModerationFromSendersOrMembers { get; set; }
    public ExchangeOnlineDynamicDistributionGroupTransportModerationNotificationFlags SendModerationNotifications { get; set; }
}
