using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;

/// <summary>
/// Paged search of the Azure alert templates of a user, for one organization item.
/// </summary>
public class AlertTemplatesFilter : TableSearchPagedFilter
{
    public int UserId { get; set; }
    public int ItemId { get; set; }
}
