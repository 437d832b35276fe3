/*
 * Show flags for the total, failed, running and completed task counts and for the diagram.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Widgets;

public sealed class ScheduledTasksSettingsUi
{
    public bool ShowTotal { get; set; }
    public bool ShowFailed { get; set; }
    public bool ShowRunning { get; set; }
    public bool ShowCompleted { get; set; }
    public bool ShowDiagram { get; set; }
}
