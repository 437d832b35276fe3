/*
 * Adds mailbox-specific filters to the shared paged search filter, and defines a mailbox model
 * that holds only usage, limit and two status flags.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    public class MailboxTablePagedFilter : TableSearchPagedFilter
    {
        public int OrgItemId { get; set; }
        /// <summary>
        /// The three display flags are independent bools that default to false.
        /// </summary>
        public bool DisplayUserMailboxes { get; set; }
        public bool DisplayResourceMailboxes { get; set; }
        public bool DisplaySharedMailboxes { get; set; }
        public int LocationForFilter { get; set; }
    }

    public class ExchangeMailboxUsageAndLimitOnlyUi
    {
        public string MailboxName { get; set; }
        public long UsageSizeInBytes { get; set; }
        public long LimitSizeInBytes { get; set; }
        public bool LitigationHoldEnabled { get; set; }
        public bool ForwardingEnabled { get; set; }
    }
}
