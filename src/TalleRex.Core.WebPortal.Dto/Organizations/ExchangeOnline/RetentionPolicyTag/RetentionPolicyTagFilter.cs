using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;

/// <summary>
/// A page of the retention tags of the Exchange Online organization OrgItemId (required).
/// </summary>
public class RetentionPolicyTagFilter : TableSearchPagedFilter
{
    public int? OrgItemId { get; set; }
}
