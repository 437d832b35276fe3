namespace TalleRex.Core.WebPortal.Dto.Settings.ChocoFeeds;

public enum ChocoPackageStatusUi
{
    /// <summary>
    /// Inactive is 0, so an unset package status reads as Inactive.
    /// </summary>
    Inactive = 0,
    Active = 1,
    /// <summary>The names the feed's package tabs use: an excluded package is inactive, an included one active.</summary>
    Excluded = Inactive,
    Exclude = Inactive,
    Included = Active
}
