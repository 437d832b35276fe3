using System;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class ExchangeOnlineOutOfOffice
{
    public ExchangeOOFState AutoReplyState { get; set; }
    public DateTime? EndTime { get; set; }
    public string ExternalMessage { get; set; }
    public string InternalMessage { get; set; }
    public DateTime? StartTime { get; set; }
    public bool IsEnabled { get; set; }
}
