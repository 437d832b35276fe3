/*
 * Configures a scheduled device sync task that starts disabled, with a preset title, a new
 * schedule and optional service level ids.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;

public class ManagedDevicesSyncTaskParametersUi
{
	public string TaskNameTitle { get; set; } = "Azure Managed Devices Sync";

	public bool Enabled { get; set; }

	public ScheduleInfoUi ScheduleInfo { get; set; } = new();

	public int[]? ServiceLevelIds { get; set; }
}
