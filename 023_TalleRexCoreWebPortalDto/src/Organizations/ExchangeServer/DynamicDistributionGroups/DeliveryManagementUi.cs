namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;

using System;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

/// <summary>
/// Sender restrictions for a group, in the same accept and reject pattern used for public folders.
/// </summary>
public class DeliveryManagementUi
{
    public Guid Id { get; set; }
    public bool RequireSenderAuthenticationEnabled { get; set; }
    public ExchangeAccountUi[] AcceptAccounts { get; set; }
    public ExchangeAccountUi[] RejectAccounts { get; set; }
}
