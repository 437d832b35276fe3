using System;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// Send As (recipient permission) and Send on Behalf (GrantSendOnBehalfTo) delegates of a dynamic distribution group.
/// </summary>
public class ExchangeOnlineDynamicDistributionGroupDelegation
{
    public Guid Id { get; set; }
    public string DisplayName { get; set; }
    public List<ExchangeOnlineAccount> SendAs { get; set; } = new List<ExchangeOnlineAccount>();
    public List<ExchangeOnlineAccount> SendOnBehalf { get; set; } = new List<ExchangeOnlineAccount>();
}
