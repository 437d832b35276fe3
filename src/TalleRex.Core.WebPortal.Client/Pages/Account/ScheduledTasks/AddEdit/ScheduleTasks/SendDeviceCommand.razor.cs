/*
 * Configures a scheduled device command: a dropdown picks the command type from a fixed list, and
 * a number input sets a device count. SetParameters builds the command list, loads the stored
 * values and falls back to the first command when none is stored. GetParameters writes the values
 * back under the same keys. SERIALIZED_CONTENT has no control here, so whatever SetParameters read
 * is returned by GetParameters unchanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class SendDeviceCommand : ScheduleTaskBase
{
    /// <summary>
    /// Keys shared by SetParameters and GetParameters; changing a string would stop stored values
    /// from loading under it.
    /// </summary>
    private const string CommandType = "COMMAND_TYPE";
    private const string DevicesCount = "DEVICES_COUNT";
    private const string SerializedContent = "SERIALIZED_CONTENT";

    public override string TaskId { get; } = "SCHEDULE_TASK_SEND_DEVICE_COMMAND";
    public override bool AllowSetParrametersForNewSchedule { get; } = true;

    /// <summary>
    /// Assigned only by GetDeviceCommands, which SetParameters calls; the dropdown items are built
    /// from it on each render.
    /// </summary>
    private DropdownItem<string>[] _deviceCommands = null!;
    private string _commandType = null!;
    private int _devicesCount;
    private string _serializedContent = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize(this, "CommandType"));
        builder.AddComponentParameter(2, "LabelClass", "form-label d-block");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(selectBuilder =>
        {
            selectBuilder.OpenComponent<DropdownSelector<string>>(4);
            selectBuilder.AddComponentParameter(5, "Class", "styled-as-input");
            selectBuilder.AddComponentParameter(6, "Items", _deviceCommands.ToDropdownSelectorItems<string>());
            selectBuilder.AddComponentParameter(7, "SelectedValue", _commandType);
            selectBuilder.AddComponentParameter(8, "SelectedValueChanged",
                EventCallback.Factory.Create<string>(this, value => _commandType = value));
            selectBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(9);
        builder.AddComponentParameter(10, "Label", LocalizationHelper.Localize(this, "DevicesCount"));
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(inputBuilder =>
        {
            inputBuilder.OpenComponent<NumberInput<int>>(12);
            inputBuilder.AddComponentParameter(13, "Value", _devicesCount);
            inputBuilder.AddComponentParameter(14, "ValueChanged",
                EventCallback.Factory.Create<int>(this, value => _devicesCount = value));
            inputBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        // The list has to exist before the fallback below reads its first key.
        GetDeviceCommands();
        _commandType = SetStringParameter(CommandType);
        _devicesCount = SetIntegerParameter(DevicesCount);
        _serializedContent = SetStringParameter(SerializedContent);

        // A null or empty stored command type takes the first command's key. With the single entry
        // built in GetDeviceCommands, that is the InstallUpdatesCommand type name.
        if (string.IsNullOrEmpty(_commandType))
            _commandType = _deviceCommands?.FirstOrDefault()?.Key;

        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var commandTypeParameter = GetParameter(_commandType, CommandType);
        var devicesCountParameter = GetParameter(_devicesCount, DevicesCount);
        var serializedContentParameter = GetParameter(_serializedContent, SerializedContent);
        return [commandTypeParameter, devicesCountParameter, serializedContentParameter];
    }

    private void GetDeviceCommands()
    {
        // Each item's key is an assembly-qualified type name that is stored as COMMAND_TYPE, and
        // its text is a localized label; the array is rebuilt on every SetParameters call.
        _deviceCommands =
        [
            new DropdownItem<string>("TalleRex.EnterpriseServer.Base.WindowsAgent.Commands.InstallUpdatesCommand, TalleRex.EnterpriseServer.Base",
                LocalizationHelper.Localize(this, "InstallUpdates")),
        ];
    }
}
