/*
 * Bundles an array of email address entries with a Guid Id, the dynamic distribution group's id
 * and name as strings, and an Item string; the array is null until assigned.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;

using System;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

public class EmailOptionsUi
{
    public Guid Id { get; set; }
    public ExchangeEmailAddressUi[] EmailAddresses { get; set; }
    public string ExchangeDynamicDistributionGroupId { get; set; }
    public string ExchangeDynamicDistributionGroup { get; set; }
    public string Item { get; set; }
}
