using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

/// <summary>
/// Written from its callers: the documentation table's paging and search, narrowed to one user's items
/// and, when tags are given, to the items carrying them.
/// </summary>
public class DocPasswordTablePagedFilter : TableSearchPagedFilter
{
    public int UserId { get; set; }
    public List<DocTag>? Tags { get; set; }
    public bool ShowDisabled { get; set; }
}
