using System;

namespace TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;

/// <summary>
/// The filter of a quarantine search (Get-QuarantineMessage); empty values are not sent.
/// </summary>
public class SearchQuarantineMessagesRequest
{
    public string[] RecipientAddresses { get; set; }
    public string[] SenderAddresses { get; set; }
    public string[] QuarantineTypes { get; set; }
    public string MessageId { get; set; }
    public string Subject { get; set; }
    public DateTime? StartReceivedDate { get; set; }
    public DateTime? EndReceivedDate { get; set; }
    public int PageSize { get; set; }
}
