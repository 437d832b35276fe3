using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;

/// <summary>
/// Paging, sorting and search of the Chocolatey feeds table.
/// </summary>
public class ChocoSourceTableFilter : TableSearchPagedFilter
{
}
