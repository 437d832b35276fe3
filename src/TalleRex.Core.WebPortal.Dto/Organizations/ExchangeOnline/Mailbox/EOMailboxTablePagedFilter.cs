using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// A page of the online mailboxes table: which mailbox kinds to show, the location (-1 for all)
/// and the archive state.
/// </summary>
public class EOMailboxTablePagedFilter : TableSearchPagedFilter
{
    public int OrgItemId { get; set; }
    public bool DisplayUserMailboxes { get; set; } = true;
    public bool DisplayResourceMailboxes { get; set; } = true;
    public bool DisplaySharedMailboxes { get; set; } = true;
    public int LocationForFilter { get; set; } = -1;
    public EOMailboxArchiveFilter ArchiveFilter { get; set; }
}
