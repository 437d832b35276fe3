/*
 * Edits the customer quotas report task, which holds an address string for notifications and a
 * flag that removes the schedule once it has run. SetParameters reads both values from the stored
 * parameters and re-renders. GetParameters returns them under the same keys, with the email entry
 * first.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class CustomersQuotasReport : ScheduleTaskBase
{
    private const string EmailAddressesToNotify = "EMAIL_ADDRESSES_TO_NOTIFY";
    private const string RemoveScheduleAfterExecution = "REMOVE_SCHEDULE_AFTER_EXECUTION";

    public override string TaskId { get; } = "SCHEDULE_TASK_CUSTOMERS_QUOTAS_REPORT";

    private string _emailAddressesToNotify;
    private bool _removeScheduleAfterExecution;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        // The addresses are kept as one string exactly as stored. Nothing here splits or checks
        // them.
        _emailAddressesToNotify = SetStringParameter(EmailAddressesToNotify);
        _removeScheduleAfterExecution = SetBooleanParameter(RemoveScheduleAfterExecution);
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var emailAddressesToNotifyParameterInfo = GetParameter(_emailAddressesToNotify, EmailAddressesToNotify);
        var removeScheduleAfterExecutionParameterInfo = GetParameter(_removeScheduleAfterExecution, RemoveScheduleAfterExecution);
        // No Validate override is shown here, so these values are returned without any check in
        // this class.
        return new[] { emailAddressesToNotifyParameterInfo, removeScheduleAfterExecutionParameterInfo };
    }
}
