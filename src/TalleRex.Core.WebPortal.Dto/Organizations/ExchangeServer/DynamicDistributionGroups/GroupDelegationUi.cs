/*
 * Holds two account arrays, SendAs and SendOnBehalf, next to a Guid Id and the dynamic
 * distribution group's id and name strings; both arrays are null until set, and nothing here
 * relates one to the other.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;

using System;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class GroupDelegationUi
{
    public Guid Id { get; set; }
    public ExchangeAccountUi[] SendAs { get; set; }
    public ExchangeAccountUi[] SendOnBehalf { get; set; }
    public string ExchangeDynamicDistributionGroupId { get; set; }
    public string ExchangeDynamicDistributionGroup { get; set; }
}
