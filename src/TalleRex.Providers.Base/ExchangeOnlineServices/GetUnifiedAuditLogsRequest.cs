using System;
using System.Collections.Generic;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public class GetUnifiedAuditLogsRequest
{
    public DateTime EndDate { get; set; }
    public string FreeText { get; set; }
    public List<string> Operations { get; set; }
    public DateTime StartDate { get; set; }
    public List<string> UserIds { get; set; }
}
