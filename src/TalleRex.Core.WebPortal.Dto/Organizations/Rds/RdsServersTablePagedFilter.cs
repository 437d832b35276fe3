using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

/// <summary>
/// A page of RDS servers: those of the organization OrgItemId, or all of them on the settings page.
/// </summary>
public class RdsServersTablePagedFilter : TableSearchPagedFilter
{
    public int OrgItemId { get; set; }
}
