using System;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;

/// <summary>
/// The filter of a message trace (Get-MessageTraceV2); a ResultSize of 0 or less takes the default.
/// </summary>
public class GetMessageTraceRequest
{
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string[] SenderAddresses { get; set; }
    public string[] RecipientAddresses { get; set; }
    public string[] Status { get; set; }
    public string MessageId { get; set; }
    public string FromIp { get; set; }
    public string MessageTraceId { get; set; }
    public int ResultSize { get; set; }
}
