using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.Bot;

/// <summary>
/// Written from its callers: a page of one organization user's bot conversations between two dates,
/// optionally narrowed by a search text.
/// </summary>
public class BotHistoryTablePagedFilter : TablePagedFilter
{
    public int OrgItemId { get; set; }
    public int AccountId { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public string? SearchQuery { get; set; }
}
