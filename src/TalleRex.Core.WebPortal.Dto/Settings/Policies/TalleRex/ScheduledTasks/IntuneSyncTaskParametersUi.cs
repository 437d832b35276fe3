/*
 * Configures a scheduled sync task that starts enabled, with a preset name, a new schedule and
 * optional service level ids.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;

public class IntuneSyncTaskParametersUi
{
	public bool Enabled { get; set; } = true;

	public string TaskName { get; set; } = "Intune Sync";

	public ScheduleInfoUi ScheduleInfo { get; set; } = new();

	public int[]? ServiceLevelIds { get; set; }
}
