/*
 * Edits the single start-date parameter of the device connection alerts scheduled task.
 * SetParameters lets the base class take in the stored parameter array and then reads the
 * START_DATE value from it into _startDate. GetParameters turns _startDate back into a one-element
 * array. The render tree binds _startDate two ways to a date input, so the value the user picks is
 * the one GetParameters returns.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class DeviceConnectionAlerts : ScheduleTaskBase
{
    private const string StartDateParameter = "START_DATE";
    /// <summary>
    /// Defaults to the current local time, so a task that never receives stored parameters still
    /// shows and saves a start date.
    /// </summary>
    private DateTime? _startDate = DateTime.Now;
    
    public override string TaskId => "SCHEDULE_TASK_DEVICE_CONNECTION_ALERTS";
    
    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // The lookup below takes only a key, so it depends on the array this base call has just
        // received; keep this call first.
        base.SetParameters(parameters);
        
        _startDate = SetDateTimeParameter(StartDateParameter, false);
        
        // Requests a re-render so the date input shows the value just loaded rather than the
        // default.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // Clearing the date input leaves _startDate null, and a null date is sent as
        // DateTime.MinValue instead of being left out, so the array always holds exactly one
        // entry.
        var parameterStartDate = GetParameter(_startDate ?? DateTime.MinValue, StartDateParameter, false);
        
        return [parameterStartDate];
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
        __builder.AddComponentParameter(1, "Label", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<DeviceConnectionAlerts>(this, "StartDate", ((string)(null)))));
        __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.DateInput.DateInput>(3);
            __builder2.AddComponentParameter(4, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Nullable<System.DateTime>>(_startDate));
            // The picked value, or null when the input is cleared, is written straight into
            // _startDate, and the event callback re-renders this component.
            __builder2.AddComponentParameter(5, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Nullable<System.DateTime>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Nullable<System.DateTime>>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _startDate = __value, _startDate))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
}
