/*
 * Maps three integer parameters to fields and back: two retention day counts and a batch size.
 * SetParameters hands the array to the base, reads each value by key, then re-renders.
 * GetParameters builds a three-element array under the same keys and in the same order.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <summary>
/// Schedule Task: Guarded action execution backlog retention.
/// </summary>
public partial class GuardedActionRetention: ScheduleTaskBase
{
    private const string FailedRetentionDays = "FAILED_RETENTION_DAYS";
    private const string SucceededRetentionDays = "SUCCEEDED_RETENTION_DAYS";
    private const string BatchSize = "BATCH_SIZE";

    public override string TaskId { get; } = "SCHEDULE_TASK_GUARDED_ACTION_RETENTION";

    private int _failedRetentionDays;
    private int _succeededRetentionDays;
    private int _batchSize;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        var baseParams = parameters;
        base.SetParameters(baseParams);
        _failedRetentionDays = SetIntegerParameter(FailedRetentionDays);
        _succeededRetentionDays = SetIntegerParameter(SucceededRetentionDays);
        _batchSize = SetIntegerParameter(BatchSize);
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // Built inline from the fields. An instance that was never loaded sends 0 for all three,
        // because int fields default to 0.
        ScheduleTaskParameterInfoUi[] newParameters =
        {
            GetParameter(_failedRetentionDays, FailedRetentionDays),
            GetParameter(_succeededRetentionDays, SucceededRetentionDays),
            GetParameter(_batchSize, BatchSize)
        };
        return newParameters;
    }
}
