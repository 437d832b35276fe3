/*
 * Renders the editor for one WingetSettingsUi as a schedule picker followed by checkboxes, built
 * by hand in BuildRenderTree. Each child's change callback writes straight into the Settings
 * object rather than going through SettingsChanged. When no settings are passed in, OnInitialized
 * supplies defaults before the first render.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;


namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;
public class WingetSettings : ComponentBase
{
    [Parameter] public WingetSettingsUi Settings { get; set; }
    [Parameter]  public EventCallback<WingetSettingsUi> SettingsChanged { get; set; }
    [Parameter]public bool Disabled { get; set; }
    
    protected override void OnInitialized()
    {
        // A null Settings from the parent is replaced by defaults: a weekly Friday schedule
        // starting at midnight of today's local date, with auto reboot and restart notification
        // on.
        Settings ??= new WingetSettingsUi
        {
            TaskSchedule = new TaskScheduleUi
            {
                ScheduleType = TaskScheduleTypeUi.Weekly,
                DayOfWeek = Enum.Parse<DayOfWeek>("Friday"),
                StartTime =DateTimeOffset.Now.Date
              
            },
            AutoRebootWithLoggedUsers = true,
            ShowRestartNotification = true
        };
        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Settings == null)
            return;

        builder.OpenComponent<TaskSchedule>(0);
        builder.AddComponentParameter(1, "Disabled", Disabled);
        builder.AddComponentParameter(2, "Schedule", Settings.TaskSchedule);
        // Created with this as receiver, so after the schedule is replaced the component
        // re-renders.
        builder.AddComponentParameter(3, "ScheduleChanged",
            EventCallback.Factory.Create<TaskScheduleUi>(this, value => Settings.TaskSchedule = value));
        builder.CloseComponent();

        // Each checkbox takes five sequence numbers, so 4–8 are used here and 9 goes to the
        // whitespace markup.
        AddCheckBox(builder, 4, () => Settings.AutoRebootWithLoggedUsers, Settings.AutoRebootWithLoggedUsers,
            value => Settings.AutoRebootWithLoggedUsers = value);
        builder.AddMarkupContent(9, "\r\n    ");
        AddCheckBox(builder, 10, () => Settings.ShowRestartNotification, Settings.ShowRestartNotification,
            value => Settings.ShowRestartNotification = value);
        builder.AddMarkupContent(15, "\r\n    ");
        AddCheckBox(builder, 16, () => Settings.RunUnderUserContext, Settings.RunUnderUserContext,
            value => Settings.RunUnderUserContext = value);

        // The administrator-only option renders only while RunUnderUserContext is true; ticking
        // that box re-renders and reveals it.
        if (Settings.RunUnderUserContext)
        {
            AddCheckBox(builder, 21, () => Settings.RunUserContextOnlyUnderAdministrator,
                Settings.RunUserContextOnlyUnderAdministrator,
                value => Settings.RunUserContextOnlyUnderAdministrator = value);
        }
    }

    /// <summary>
    /// Uses sequence through sequence+4, so callers must leave five numbers free for each checkbox
    /// to keep the sequence numbers unique.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value,
        Action<bool> setValue)
    {
        builder.OpenComponent<CheckBoxFor<bool>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "Disabled", Disabled);
        builder.AddComponentParameter(sequence + 3, "Value", value);
        builder.AddComponentParameter(sequence + 4, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
    }
}
