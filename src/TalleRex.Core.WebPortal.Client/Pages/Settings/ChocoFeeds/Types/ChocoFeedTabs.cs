namespace TalleRex.Core.WebPortal.Client.Pages.Settings.ChocoFeeds.Types;

/// <summary>
/// The tabs of the Chocolatey feed editor, in the order they are shown.
/// </summary>
public enum ChocoFeedTabs
{
    General,
    AllPackages,
    ExcludedPackages
}
