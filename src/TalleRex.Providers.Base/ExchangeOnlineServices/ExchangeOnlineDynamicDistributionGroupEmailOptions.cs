using System;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The e-mail addresses of a dynamic distribution group.
/// </summary>
public class ExchangeOnlineDynamicDistributionGroupEmailOptions
{
    public Guid Id { get; set; }
    public string DisplayName { get; set; }
    public List<ExchangeOnlineEmailAddress> EmailAddresses { get; set; }
}
