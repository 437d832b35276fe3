/*
 * Editor for the antivirus scan task: it shows one integer input with a minimum of 0, bound to
 * _serviceId, which SetParameters loads from the SERVICE_ID parameter and GetParameters writes
 * back to it.
 */
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class AntiVirusScan : ScheduleTaskBase
{
    private const string ServiceId = "SERVICE_ID";
    /// <summary>
    /// Starts at 0, the same value SetIntegerParameter returns when SERVICE_ID is absent or has
    /// neither a value nor a default.
    /// </summary>
    private int _serviceId = 0;
    
    public override string TaskId { get; } = "SCHEDULE_TASK_ANTIVIRUS_SCAN";

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
        __builder.AddComponentParameter(1, "Label", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<AntiVirusScan>(this, "ServiceId")));
        __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.NumberInput<int>>(3);
            __builder2.AddComponentParameter(4, "Min", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder2.AddComponentParameter(5, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(_serviceId));
            __builder2.AddComponentParameter(6, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<int>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _serviceId = __value, _serviceId))));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        // The value is parsed with int.Parse, so a stored value that is not an integer throws
        // here. An empty value falls back to the parameter's default, then to 0.
        _serviceId = SetIntegerParameter(ServiceId);
        
        // Forces a re-render so the input shows the loaded id.
        StateHasChanged();
    }
    
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        // Only SERVICE_ID is returned; an entered 7 becomes the string "7". Notification group ids
        // are read separately through GetNotificationGroupIds.
        var param = GetParameter(_serviceId, ServiceId);
        return [ param ];
    }
}
