/*
 * Configures a scheduled compliance check: a title with a preset default, an enable flag, a
 * schedule, a notification email and optional service level ids.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;

public class ActiveUserRolesComplianceCheckTaskParamsUi
{
	public string TaskNameTitle { get; set; } = "Active User Roles Compliance Check";

	public bool Enabled { get; set; }

	/// <summary>
	/// The schedule starts as a new instance, so it is not null by default.
	/// </summary>
	public ScheduleInfoUi ScheduleInfo { get; set; } = new();

	[LocEmails]
	public string? Email { get; set; }

	public int[]? ServiceLevelIds { get; set; }
}
