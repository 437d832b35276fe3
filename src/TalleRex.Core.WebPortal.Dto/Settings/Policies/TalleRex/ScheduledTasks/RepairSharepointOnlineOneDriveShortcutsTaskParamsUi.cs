/*
 * Configures a scheduled shortcut repair task: an enable flag, a schedule, a title, a notification
 * email, a find-errors-only switch and optional service level ids.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;

public class RepairSharepointOnlineOneDriveShortcutsTaskParamsUi
{
	public bool Enabled { get; set; }

	public ScheduleInfoUi ScheduleInfo { get; set; } = new();

	/// <summary>
	/// Unlike the other task parameter types here, has no preset title and may be null.
	/// </summary>
	public string? TaskNameTitle { get; set; }

	[LocEmails]
	public string? Email { get; set; }

	public bool FindErrorsOnly { get; set; }

	public int[]? ServiceLevelIds { get; set; }
}
