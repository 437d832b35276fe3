/*
 * Renders a report's schedule settings. A checkbox toggles EnableSchedule. When it is on, editors
 * for schedule type and start time appear, plus a weekday picker for weekly schedules or a
 * day-of-month input for monthly ones. Only the checkbox change notifies the parent through
 * ModelChanged. The other editors write straight into Model, so the parent sees those changes
 * through the shared instance rather than an event. A null Model shows a spinner instead.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.Schedule;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.Shared.Reports;

public class ReportSchedule<T> : ComponentBase where T : ReportScheduleModel, new()
{
    /// <summary>
    /// The new() constraint lets this default to an empty model, so Model is null only when the
    /// parent passes null explicitly.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public T Model { get; set; } = new T();

    [Parameter]
    public EventCallback<T> ModelChanged { get; set; }

    /// <summary>
    /// Sets the flag before notifying, so the parent receives the updated model. The callback is
    /// invoked only when a parent has bound one. The component re-renders after this handler either
    /// way, which shows or hides the schedule editors.
    /// </summary>
    private async Task EnableScheduleChanged(bool enabled)
    {
        Model.EnableSchedule = enabled;
        if (ModelChanged.HasDelegate)
        {
            await ModelChanged.InvokeAsync(Model);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Model != null)
        {
            // Sequence numbers are fixed literals tied to their position in this method, so
            // Blazor's diff can match frames between renders even when branches below are skipped.
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            builder.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => Model.EnableSchedule));
            builder.AddComponentParameter(2, "Value", Model.EnableSchedule);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, EnableScheduleChanged));
            builder.CloseComponent();

            // Hiding these editors does not clear ScheduleType, StartTime, WeekDay or MonthDay;
            // their values stay in Model.
            if (Model.EnableSchedule)
            {
                builder.OpenComponent<EditorWithLabelFor<ScheduleTypeUi?>>(4);
                builder.AddComponentParameter(5, "For", (Expression<Func<ScheduleTypeUi?>>)(() => Model.ScheduleType));
                builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<DropdownEnum<ScheduleTypeUi>>(7);
                    // Manual execution is left out of the choices here.
                    content.AddComponentParameter(8, "Exclude", (ScheduleTypeUi?)ScheduleTypeUi.ManualExecution);
                    content.AddComponentParameter(9, "Value", Model.ScheduleType);
                    // The callback is created with this component as receiver, so changing the
                    // type re-renders it and brings up the weekly or monthly editor below.
                    content.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<ScheduleTypeUi?>(this, value => Model.ScheduleType = value));
                    content.CloseComponent();
                }));
                builder.CloseComponent();

                builder.AddMarkupContent(11, "\r\n        ");

                builder.OpenComponent<EditorWithLabelFor<DateTimeOffset>>(12);
                builder.AddComponentParameter(13, "For", (Expression<Func<DateTimeOffset>>)(() => Model.StartTime));
                builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<ScheduleTime>(15);
                    content.AddComponentParameter(16, "Value", Model.StartTime);
                    content.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<DateTimeOffset>(this, value => Model.StartTime = value));
                    content.CloseComponent();
                }));
                builder.CloseComponent();

                // Switching away from Weekly hides this picker but keeps the previous WeekDay in
                // the model.
                if (Model.ScheduleType == ScheduleTypeUi.Weekly)
                {
                    builder.OpenComponent<EditorWithLabelFor<ScheduleWeekDaysUi?>>(18);
                    builder.AddComponentParameter(19, "For", (Expression<Func<ScheduleWeekDaysUi?>>)(() => Model.WeekDay));
                    builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<DropdownEnum<ScheduleWeekDaysUi>>(21);
                        content.AddComponentParameter(22, "Value", Model.WeekDay);
                        content.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<ScheduleWeekDaysUi?>(this, value => Model.WeekDay = value));
                        content.CloseComponent();
                    }));
                    builder.CloseComponent();
                }

                if (Model.ScheduleType == ScheduleTypeUi.Monthly)
                {
                    builder.OpenComponent<EditorWithLabelFor<int>>(24);
                    builder.AddComponentParameter(25, "For", (Expression<Func<int>>)(() => Model.MonthDay));
                    builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<NumberInput<int>>(27);
                        // Min and Max bound the day to 1 through 31, the same for every month.
                        content.AddComponentParameter(28, "Step", 1);
                        content.AddComponentParameter(29, "Min", 1);
                        content.AddComponentParameter(30, "Max", 31);
                        content.AddComponentParameter(31, "Value", Model.MonthDay);
                        content.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.MonthDay = value));
                        content.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
            }
        }
        else
        {
            // Reached only when the parent binds a null Model.
            builder.OpenComponent<Spinner>(33);
            builder.CloseComponent();
        }
    }
}
