/*
 * Renders a report schedule editor by building the render tree by hand: a checkbox for
 * EnableSchedule, and only when it is on, a schedule type dropdown, a start time picker and either
 * a weekday dropdown (Weekly) or a day-of-month input (Monthly). Only the checkbox change is
 * reported to the parent through ModelChanged. The other editors write straight into the Model
 * instance the parent passed in. Each callback is created with this component as receiver, so
 * Blazor re-renders it after every change, and that re-render shows or hides the dependent fields.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.Schedule;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups.Components;

/// <summary>
/// The new() constraint lets Model start with a default instance before the parent binds one.
/// </summary>
public class ReportSchedule<T> : ComponentBase where T : ReportScheduleModel, new()
{
    [Parameter, EditorRequired]
    public T Model { get; set; } = new();

    /// <summary>
    /// Происходит при изменении модели, используется для двустороннего связывания
    /// </summary>
    [Parameter]
    public EventCallback<T> ModelChanged { get; set; }

    /// <summary>
    /// Обработчик изменения состояния свича "Включить расписание"
    /// </summary>
    /// <param name="enabled">Новое состояние свича</param>
    private async Task EnableScheduleChanged(bool enabled)
    {
        // The shared instance is changed in place, so the parent receives the same object it
        // passed in.
        Model.EnableSchedule = enabled;

        // The parent is only notified when it has bound a handler, as in @bind-Model.
        if (ModelChanged.HasDelegate)
        {
            await ModelChanged.InvokeAsync(Model);
        }
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Model can still be null if the parent passes null explicitly, despite the default
        // instance; a spinner is shown instead of the editors.
        if (Model is null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        // Sequence numbers are fixed literals that Blazor uses to diff renders; keep them unique
        // and unchanged when editing.
        builder.OpenComponent<CheckBoxFor<bool>>(1);
        builder.AddComponentParameter(2, "For", (Expression<Func<bool>>)(() => Model.EnableSchedule));
        builder.AddComponentParameter(3, "Value", Model.EnableSchedule);
        builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, EnableScheduleChanged));
        builder.CloseComponent();

        // Turning the schedule off only hides the fields; the type, time and day values already in
        // Model are kept.
        if (!Model.EnableSchedule)
        {
            return;
        }

        // Тип расписания
        builder.OpenComponent<EditorWithLabelFor<ScheduleTypeUi?>>(5);
        builder.AddComponentParameter(6, "For", (Expression<Func<ScheduleTypeUi?>>)(() => Model.ScheduleType));
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropdownEnum<ScheduleTypeUi>>(8);
            // The three excluded types are combined into one flag value, so the dropdown offers
            // only the remaining schedule types.
            content.AddComponentParameter(9, "Exclude", (ScheduleTypeUi?)(ScheduleTypeUi.OneTime | ScheduleTypeUi.Hourly | ScheduleTypeUi.Interval));
            content.AddComponentParameter(10, "Value", Model.ScheduleType);
            // Only Model is updated here, with no ModelChanged call; the re-render after this
            // callback is what shows the weekday or month-day field for the new type.
            content.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<ScheduleTypeUi?>(this, value => Model.ScheduleType = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // Время запуска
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

        // День недели для еженедельного расписания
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

        // День месяца для ежемесячного расписания
        if (Model.ScheduleType.GetValueOrDefault() == ScheduleTypeUi.Monthly)
        {
            builder.OpenComponent<EditorWithLabelFor<int>>(24);
            builder.AddComponentParameter(25, "For", (Expression<Func<int>>)(() => Model.MonthDay));
            builder.AddComponentParameter(26, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<NumberInput<int>>(27);
                content.AddComponentParameter(28, "Step", 1);
                content.AddComponentParameter(29, "Min", 1);
                // The 1 to 31 range does not depend on the month, so a value such as 31 is
                // accepted even for shorter months.
                content.AddComponentParameter(30, "Max", 31);
                content.AddComponentParameter(31, "Value", Model.MonthDay);
                content.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.MonthDay = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
