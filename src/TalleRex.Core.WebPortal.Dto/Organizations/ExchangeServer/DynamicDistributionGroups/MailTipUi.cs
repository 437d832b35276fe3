/*
 * Carries a single mail tip string for a dynamic distribution group together with a Guid Id, the
 * group's id and name strings, and an Item string.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;

using System;

public class MailTipUi
{
    public Guid Id { get; set; }
    public string MailTip { get; set; }
    public string ExchangeDynamicDistributionGroupId { get; set; }
    public string ExchangeDynamicDistributionGroup { get; set; }
    public string Item { get; set; }
}
