/*
 * Edits the connection settings a device uses for an IoT hub and blob storage, writing every
 * change straight into the ConnectionString object. There are two secret inputs, for the hub and
 * storage connection strings, each with its use-existing switch, plus text editors for three
 * container names and a number editor for the telemetry batch size. On initialization it asks the
 * scheduled-task service whether the IoT message schedule task exists and keeps the answer in two
 * flags. Those flags drive content nested under the hub input: a confirmation label once the task
 * exists, or, when it does not and a hub is set or reused, a button that creates the task and then
 * re-checks.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;

public class IotConnectionString : ComponentBase
{
    private bool _addIotScheduleButtonVisible;
    private bool _iotScheduleTaskExists;
    /// <summary>
    /// Identifier of the scheduled task whose existence decides between showing the add button and
    /// the confirmation label.
    /// </summary>
    private readonly string _scheduleTaskId = "SCHEDULE_TASK_AZURE_IOT_MESSAGES";

    [Inject] public required IStringLocalizer<IoTConnectionStringUi> Localizer { get; set; }
    [Inject] public required IScheduledTasksController ScheduledTasksController { get; set; }
    [Inject] public required IDevicesController DevicesController { get; set; }
    
    [Parameter] public IoTConnectionStringUi? ConnectionString { get; set; }
    [Parameter] public EventCallback<IoTConnectionStringUi?> ConnectionStringChanged { get; set; }
    
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        
        // Blazor renders once while this await is pending, and both flags are still false at that
        // point. So BuildIotScheduleContent shows neither button nor label until the check returns
        // and the component re-renders.
        await GetAddIotScheduleButtonVisible();
    }

    private async Task GetAddIotScheduleButtonVisible()
    {
        var isScheduleTaskExists = await ScheduledTasksController.IsScheduleTaskExists(_scheduleTaskId);
        // The two flags are always set as opposites here; for example, a result of true gives a
        // hidden button and an existing task.
        _addIotScheduleButtonVisible = !isScheduleTaskExists;
        _iotScheduleTaskExists = isScheduleTaskExists;
    }
    
    private async Task AddIoTSchedule()
    {
        // Re-querying after creation flips the flags, so the re-render that follows this click
        // callback replaces the button with the confirmation label.
        await DevicesController.AddIotSchedule();
        
        await GetAddIotScheduleButtonVisible();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (ConnectionString == null)
            return;

        builder.OpenComponent<SecretInputFor>(0);
        builder.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => ConnectionString.IotHub));
        builder.AddComponentParameter(2, "Value", ConnectionString.IotHub);
        builder.AddComponentParameter(3, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => ConnectionString.IotHub = value));
        builder.AddComponentParameter(4, "UseExisting", ConnectionString.UseExistingIotHub);
        builder.AddComponentParameter(5, "UseExistingChanged",
            EventCallback.Factory.Create<bool>(this, value => ConnectionString.UseExistingIotHub = value));
        // The schedule button or label is nested inside the hub input as its child content.
        builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildIotScheduleContent);
        builder.CloseComponent();

        builder.OpenComponent<SecretInputFor>(7);
        builder.AddComponentParameter(8, "For", (Expression<Func<string>>)(() => ConnectionString.Storage));
        builder.AddComponentParameter(9, "Value", ConnectionString.Storage);
        builder.AddComponentParameter(10, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => ConnectionString.Storage = value));
        builder.AddComponentParameter(11, "UseExisting", ConnectionString.UseExistingStorage);
        builder.AddComponentParameter(12, "UseExistingChanged",
            EventCallback.Factory.Create<bool>(this, value => ConnectionString.UseExistingStorage = value));
        builder.CloseComponent();

        // No hint key is passed, so this container editor shows no help text.
        BuildTextEditor(builder, 13, () => ConnectionString.StorageContainer, ConnectionString.StorageContainer,
            value => ConnectionString.StorageContainer = value, null);

        builder.OpenComponent<EditorWithLabelFor<int?>>(14);
        builder.AddComponentParameter(15, "For", (Expression<Func<int?>>)(() => ConnectionString.TelemetryBatchSize));
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<NumberInput<int?>>(17);
            // A minimum of 1 is passed as the lower bound for the batch size; the value itself
            // stays nullable.
            childBuilder.AddComponentParameter(18, "Min", (int?)1);
            childBuilder.AddComponentParameter(19, "Value", ConnectionString.TelemetryBatchSize);
            childBuilder.AddComponentParameter(20, "ValueChanged",
                EventCallback.Factory.Create<int?>(this, value => ConnectionString.TelemetryBatchSize = value));
            childBuilder.CloseComponent();
            BuildHint(childBuilder, 21, "TelemetryBatchSize.Hint");
        }));
        builder.CloseComponent();

        BuildTextEditor(builder, 22, () => ConnectionString.DexEventsContainer, ConnectionString.DexEventsContainer,
            value => ConnectionString.DexEventsContainer = value, "DexEventsContainer.Hint");
        BuildTextEditor(builder, 23, () => ConnectionString.DiagnosticBundlesContainer, ConnectionString.DiagnosticBundlesContainer,
            value => ConnectionString.DiagnosticBundlesContainer = value, "DiagnosticBundlesContainer.Hint");
    }

    private void BuildIotScheduleContent(RenderTreeBuilder builder)
    {
        // With the button hidden, this branch is reached only before the first check finishes
        // (both flags false, so nothing is rendered) or once the task exists (the label is shown).
        if (!_addIotScheduleButtonVisible)
        {
            if (!_iotScheduleTaskExists)
                return;
            builder.OpenElement(0, "label");
            builder.AddContent(1, this.Localize("IoTScheduledTaskWasAdded"));
            builder.CloseElement();
            return;
        }

        // ConnectionString is non-null here because this fragment is only handed out after the
        // null check in BuildRenderTree. The button needs a hub to target: either the existing one
        // is reused or a new connection string is non-empty. Otherwise nothing is shown.
        if (ConnectionString!.UseExistingIotHub || !string.IsNullOrEmpty(ConnectionString.IotHub))
        {
            builder.OpenComponent<Button>(2);
            builder.AddComponentParameter(3, "Style", ButtonStyle.Success);
            builder.AddComponentParameter(4, "IconClass", "fas fa-plus");
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create(this, AddIoTSchedule));
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(7, this.Localize("AddIoTScheduledTask"))));
            builder.CloseComponent();
        }
    }

    private void BuildTextEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field,
        string value, Action<string> setValue, string? hintKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<TextInput<string>>(3);
            // value is the snapshot taken when BuildRenderTree ran; since every render of this
            // component rebuilds this fragment, it tracks the model after each change.
            childBuilder.AddComponentParameter(4, "Value", value);
            childBuilder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            childBuilder.CloseComponent();
            if (hintKey != null)
                BuildHint(childBuilder, 6, hintKey);
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void BuildHint(RenderTreeBuilder builder, int sequence, string hintKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "small");
        builder.AddAttribute(1, "class", "form-text text-muted");
        // Hint text comes from the injected localizer for IoTConnectionStringUi, while labels
        // elsewhere go through the Localize helper.
        builder.AddContent(2, Localizer[hintKey].Value);
        builder.CloseElement();
        builder.CloseRegion();
    }
}
