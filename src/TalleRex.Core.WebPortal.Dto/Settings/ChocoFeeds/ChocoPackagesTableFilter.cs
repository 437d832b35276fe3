using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;

/// <summary>
/// A page of the packages of the feed Id, optionally only those with the given Status (null: all).
/// </summary>
public class ChocoPackagesTableFilter : TableSearchPagedFilter
{
    public int Id { get; set; }
    public ChocoPackageStatusUi? Status { get; set; }
}
