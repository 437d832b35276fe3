/*
 * Show flags for net score, reviews and response rate on this widget.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

public sealed class SmileBackSettingsUi
{
    public bool ShowNetScore { get; set; }
    public bool ShowReviews { get; set; }
    public bool ShowResponseRate { get; set; }
}
