using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicy;

/// <summary>
/// A page of the retention policies of the Exchange Online organization OrgItemId (required).
/// </summary>
public class RetentionPolicyTablePagedFilter : TableSearchPagedFilter
{
    public int? OrgItemId { get; set; }
}
