using System;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// Who may send to a dynamic distribution group: senders accepted or rejected, and whether senders must be authenticated.
/// </summary>
public class ExchangeOnlineDynamicDistributionGroupDeliveryManagement
{
    public Guid Id { get; set; }
    public bool RequireSenderAuthenticationEnabled { get; set; }
    public List<ExchangeOnlineAccount> AcceptAccounts { get; set; } = new List<ExchangeOnlineAccount>();
    public List<ExchangeOnlineAccount> RejectAccounts { get; set; } = new List<ExchangeOnlineAccount>();
}
