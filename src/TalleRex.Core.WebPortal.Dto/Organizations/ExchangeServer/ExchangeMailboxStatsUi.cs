using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// This model contains information about context stats of exchange mailbox item including archiving
    /// </summary>
    public class ExchangeMailboxStatsUi
    {
        /// <summary>
        /// Held as long, so values past int.MaxValue (about 2.1 billion) still fit.
        /// </summary>
        public long TotalSize { get; set; }
        public long MaxSize { get; set; }
        public long LitigationHoldTotalSize { get; set; }
        public long PurgesTotalSize { get; set; }
        public long LitigationHoldMaxSize { get; set; }
        public long ArchivingTotalSize { get; set; }
    }
}
