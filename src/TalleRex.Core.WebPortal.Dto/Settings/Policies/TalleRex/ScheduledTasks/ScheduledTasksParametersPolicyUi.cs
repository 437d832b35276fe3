/*
 * Groups the five scheduled task parameter sets into one policy. Each set is created when the
 * policy is built, so none is null until a caller assigns one.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;

public class ScheduledTasksParametersPolicyUi : PolicyUiBase
{
	public MosO365UsersSyncTaskParametersUi MosO365UsersSyncTaskParameters { get; set; } = new();

	public RepairSharepointOnlineOneDriveShortcutsTaskParamsUi RepairSharepointOnlineOneDriveShortcutsTaskParams { get; set; } = new();

	/// <summary>
	/// This set starts enabled; the others start disabled, except the user sync set, which has no
	/// enable flag.
	/// </summary>
	public IntuneSyncTaskParametersUi IntuneSyncTaskParameters { get; set; } = new();

	public ManagedDevicesSyncTaskParametersUi ManagedDevicesSyncTaskParameters { get; set; } = new();

	public ActiveUserRolesComplianceCheckTaskParamsUi ActiveUserRolesComplianceCheckTaskParams { get; set; } = new();
}
