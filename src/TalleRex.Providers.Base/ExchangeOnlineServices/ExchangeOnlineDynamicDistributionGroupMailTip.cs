using System;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The MailTip of a dynamic distribution group.
/// </summary>
public class ExchangeOnlineDynamicDistributionGroupMailTip
{
    public Guid Id { get; set; }
    public string DisplayName { get; set; }
    public string MailTip { get; set; }
}
