/*
 * Edits the device diagnosis ticket status task, whose only setting is a maximum ticket count,
 * loaded in SetParameters and returned by GetParameters.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class DeviceDiagnosisTicketStatus : ScheduleTaskBase
{
    private const string MaxTickets = "MAX_TICKETS";

    public override string TaskId { get; } = "SCHEDULE_TASK_DEVICE_DIAGNOSIS_TICKET_STATUS";
    private int _maxTickets;

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        // The count is taken as it is from SetIntegerParameter. No range is checked in this class,
        // so zero or a negative number goes through unchanged.
        _maxTickets = SetIntegerParameter(MaxTickets);
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var maxTicketsParameterInfo = GetParameter(_maxTickets, MaxTickets);
        return new[] { maxTicketsParameterInfo };
    }
}
