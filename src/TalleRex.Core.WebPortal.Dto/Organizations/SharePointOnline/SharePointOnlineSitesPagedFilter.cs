using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;

/// <summary>
/// Written from its callers: a page of the SharePoint Online sites table of one organization.
/// </summary>
public class SharePointOnlineSitesPagedFilter : TableSearchPagedFilter
{
    public int PackageId { get; set; }
    public int OrgItemId { get; set; }
}
