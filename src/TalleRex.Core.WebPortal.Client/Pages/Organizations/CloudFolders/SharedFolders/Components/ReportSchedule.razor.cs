/*
 * Renders a report-schedule editor by building the render tree by hand. A checkbox turns the
 * schedule on or off. When the schedule is on, the component also shows a schedule-type dropdown
 * and a start-time picker, plus a weekday dropdown for weekly schedules or a day-of-month input
 * for monthly ones. Every editor writes directly into the shared Model instance, but only the
 * checkbox raises ModelChanged to the parent. A spinner is shown while Model is null.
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

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;

/// <summary>
/// The new() constraint lets the Model parameter start with its own instance, so the editor can
/// render even before a parent supplies one.
/// </summary>
public class ReportSchedule<T> : ComponentBase where T : ReportScheduleModel, new()
{
    [Parameter]
    [EditorRequired]
    public T Model { get; set; } = new();
    [Parameter]
    public EventCallback<T> ModelChanged { get; set; }

    /// <summary>
    /// Stores the flag on the shared Model, then hands that same instance to the parent so it can
    /// react to the schedule being switched on or off.
    /// </summary>
    async Task EnableScheduleChanged(bool enabled)
    {
        Model.EnableSchedule = enabled;
        // Checking HasDelegate lets the component be used without any ModelChanged binding.
        if(ModelChanged.HasDelegate)
            await ModelChanged.InvokeAsync(Model);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Model != null)
        {
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            builder.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => Model.EnableSchedule));
            builder.AddComponentParameter(2, "Value", Model.EnableSchedule);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, EnableScheduleChanged));
            builder.CloseComponent();

            // With the schedule off, none of the schedule fields are rendered, but their values
            // stay on the model.
            if (Model.EnableSchedule)
            {
                builder.OpenComponent<EditorWithLabelFor<ScheduleTypeUi?>>(4);
                builder.AddComponentParameter(5, "For", (Expression<Func<ScheduleTypeUi?>>)(() => Model.ScheduleType));
                builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenComponent<DropdownEnum<ScheduleTypeUi>>(7);
                    // The three excluded types are OR-combined into one nullable flags value, so a
                    // single parameter carries all of them.
                    content.AddComponentParameter(8, "Exclude", (ScheduleTypeUi?)(ScheduleTypeUi.OneTime | ScheduleTypeUi.Hourly | ScheduleTypeUi.Interval));
                    content.AddComponentParameter(9, "Value", Model.ScheduleType);
                    // This callback only assigns to Model. Because it is created with this as its
                    // receiver, Blazor re-renders this component afterwards, which is what makes
                    // the weekday or month-day editor appear once the type changes.
                    content.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<ScheduleTypeUi?>(this, value => Model.ScheduleType = value));
                    content.CloseComponent();
                }));
                builder.CloseComponent();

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

                // GetValueOrDefault compares a null type as the enum's zero value instead of
                // throwing.
                if (Model.ScheduleType.GetValueOrDefault() == ScheduleTypeUi.Weekly)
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

                // This check is independent of the weekly one, and a type can equal only one of
                // them, so at most one extra editor appears.
                if (Model.ScheduleType.GetValueOrDefault() == ScheduleTypeUi.Monthly)
                {
                    builder.OpenComponent<EditorWithLabelFor<int>>(24);
                    builder.AddComponentParameter(25, "For", (Expression<Func<int>>)(() => Model.MonthDay));
                    builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(content =>
                    {
                        content.OpenComponent<NumberInput<int>>(27);
                        // Limits input to whole day numbers from 1 to 31.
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
            // The spinner takes the place of the whole editor only when a parent explicitly passes
            // a null Model.
            builder.OpenComponent<Spinner>(33);
            builder.CloseComponent();
        }
    }
}
