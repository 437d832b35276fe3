/*
 * Edits the single parameter of the audit-log cleanup task: a day count that SetParameters reads
 * as an integer and GetParameters returns as one keyed entry.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Services;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
  public partial class CleanAuditLog : ScheduleTaskBase
  {
    public override string TaskId { get; } = "SCHEDULE_TASK_CLEAN_AUDIT_LOG";

    private const string NumberOfDays = "NUMBER_OF_DAYS";

    /// <summary>
    /// This stays 0 until SetParameters runs, so calling GetParameters before loading returns
    /// NUMBER_OF_DAYS as 0.
    /// </summary>
    private int _numberOfDays;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
      base.SetParameters(parameters);

      _numberOfDays = SetIntegerParameter(NumberOfDays);

      StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
      var numberOfDays = GetParameter(_numberOfDays, NumberOfDays);

      return new[]
      {
        numberOfDays
      };
    }
  }
}
