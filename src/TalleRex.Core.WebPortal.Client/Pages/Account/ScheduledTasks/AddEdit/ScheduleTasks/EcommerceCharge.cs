/*
 * Renders the editor for the e-commerce charge scheduled task, which has one integer parameter,
 * BILL_THRU_DAYS. SetParameters loads it into _billThruDays through the base helper, the number
 * input edits that field, and GetParameters returns it as a single-element parameter array.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class EcommerceCharge : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_ECOMMERCE_CHARGE";

    private const string BillThruDaysParameter = "BILL_THRU_DAYS";

    private int _billThruDays;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<EditorWithLabel>(0);
        __builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<EcommerceCharge>(this, "BillThruDays"));
        __builder.AddAttribute(2, "ChildContent", (RenderFragment) ((RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<NumberInput<int>>(3);
            // Min and Max are only passed to the input; SetParameters and GetParameters apply no
            // range check of their own.
            __builder2.AddComponentParameter(4, "Max", 30);
            __builder2.AddComponentParameter(5, "Min", 0);
            __builder2.AddComponentParameter(6, "Value", _billThruDays);
            __builder2.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create(this, EventCallback.Factory.CreateInferred(this, __value => _billThruDays = __value, _billThruDays)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // Must precede the helper call, which takes only the key and reads the parameters given
        // here; StateHasChanged then redraws the input with the loaded value.
        base.SetParameters(parameters);

        _billThruDays = SetIntegerParameter(BillThruDaysParameter);

        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var billThruDaysParameter = GetParameter(_billThruDays, BillThruDaysParameter);

        return new[] { billThruDaysParameter };
    }
}
