using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

/// <summary>
/// A page of the RDS collections of the organization OrgItemId.
/// </summary>
public class RdsCollectionsTablePagedFilter : TableSearchPagedFilter
{
    public int OrgItemId { get; set; }
}
