using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
/// What the scheduled-task editor (AddEdit) asks of the parameters component of the chosen task:
/// the task ids it edits, a forced schedule type, loading and reading back its parameters and
/// notification groups, and validation before save.
/// </summary>
public interface IScheduleTaskBase
{
    string[] TaskIds { get; }
    bool AllowSetParrametersForNewSchedule { get; }
    ScheduleTypeUi? ForcedScheduleType { get; }

    Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters);
    ScheduleTaskParameterInfoUi[] GetParameters();

    int[] GetNotificationGroupIds();
    void SetNotificationGroupIds(int[] notificationGroupIds);

    bool Validate();
}
