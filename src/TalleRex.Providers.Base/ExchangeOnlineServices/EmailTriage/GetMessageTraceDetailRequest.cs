using System;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;

/// <summary>
/// The query of the details of one traced message to one recipient (Get-MessageTraceDetailV2).
/// </summary>
public class GetMessageTraceDetailRequest
{
    public string MessageTraceId { get; set; }
    public string RecipientAddress { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
