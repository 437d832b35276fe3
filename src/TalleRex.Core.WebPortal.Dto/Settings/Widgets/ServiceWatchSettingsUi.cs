/*
 * Numeric thresholds that default to three follow-ups and to a ticket age of 14 days.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

public sealed class ServiceWatchSettingsUi
{
    public int FollowUpThreshold { get; set; } = 3;

    public int OldTicketAgeDays { get; set; } = 14;
}
