using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// Ui model for Exchange Server mailbox out of office message page
    /// </summary>
    public class MailboxOutOfOfficeUi
    {
        public MailboxOutOfOfficeState State { get; set; }
        /// <summary>
        /// Both are nullable, and nothing here checks that StartTime comes before EndTime or ties
        /// them to TimeRangeEnabled.
        /// </summary>
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public string ExternalMessage { get; set; }
        public string InternalMessage { get; set; }
        public bool TimeRangeEnabled { get; set; }
    }
}
