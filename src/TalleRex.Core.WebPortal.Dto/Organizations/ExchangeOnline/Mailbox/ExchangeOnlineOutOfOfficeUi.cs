using System;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// An online mailbox's automatic replies: their state, the optional time range, and the messages to
/// internal and external senders.
/// </summary>
public class ExchangeOnlineOutOfOfficeUi
{
    public MailboxOutOfOfficeState AutoReplyState { get; set; }
    public bool TimeRangeEnabled { get; set; }
    public DateTime? StartTime { get; set; }
    public DateTime? EndTime { get; set; }
    public string InternalMessage { get; set; }
    public string ExternalMessage { get; set; }
    public bool IsEnabled { get; set; }
}
