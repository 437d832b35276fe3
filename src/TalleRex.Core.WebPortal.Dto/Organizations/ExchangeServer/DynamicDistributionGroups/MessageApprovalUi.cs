/*
 * Holds moderation settings for a dynamic distribution group: an on/off flag, the ModeratedBy
 * accounts, the accounts listed for bypassing moderation, and the notification setting, plus the
 * group's identifiers.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;

using System;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class MessageApprovalUi
{
    public Guid Id { get; set; }
    /// <summary>
    /// Nothing here checks the two account arrays against ModerationEnabled, so either can be
    /// filled while the flag is false.
    /// </summary>
    public bool ModerationEnabled { get; set; }
    public ExchangeAccountUi[] ModeratedBy { get; set; }
    public ExchangeAccountUi[] BypassModerationFromSendersOrMembers { get; set; }
    public TransportModerationNotificationFlagsUi SendModerationNotifications { get; set; }
    public string ExchangeDynamicDistributionGroupId { get; set; }
    public string ExchangeDynamicDistributionGroup { get; set; }
    public string Item { get; set; }
}
