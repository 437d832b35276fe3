/*
 * Renders a three-field form for a scheduled task that runs a command, and moves the values
 * between the form and a parameter array keyed by string constants. SetParameters first passes the
 * saved array to the base class, then fills the three private fields by key and asks for a
 * re-render. The text inputs write edits straight back into those fields. GetParameters turns the
 * fields back into an array under the same keys, so a key must match in both places or a saved
 * value will not be read back.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class ExecuteSystemCommand : ScheduleTaskBase
{
    /// <summary>
    /// Keys under which the three values are read and written; each one is used by both
    /// SetParameters and GetParameters.
    /// </summary>
    private const string ServerName = "SERVER_NAME";
    private const string ExecutablePath = "EXECUTABLE_PATH";
    private const string ExecutableParams = "EXECUTABLE_PARAMS";

    private string? _serverName;
    private string? _executablePath;
    private string? _executableParams;

    /// <summary>
    /// Each labeled editor nests a TextInput inside its ChildContent fragment. The sequence numbers
    /// are fixed literals that rise through the method so that Blazor can match frames between
    /// renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<ExecuteSystemCommand>(this, "ServerName"));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<TextInput<string>>(3);
            childBuilder.AddComponentParameter(4, "Value", _serverName);
            // Creating the callback with this as its receiver makes the component re-render after
            // the field is set, so the input then shows the stored value.
            childBuilder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _serverName = value));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(6, "\r\n\r\n");

        builder.OpenComponent<EditorWithLabel>(7);
        builder.AddComponentParameter(8, "Label", LocalizationHelper.Localize<ExecuteSystemCommand>(this, "ExecutablePath"));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<TextInput<string>>(10);
            childBuilder.AddComponentParameter(11, "Value", _executablePath);
            childBuilder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _executablePath = value));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\r\n\r\n");

        builder.OpenComponent<EditorWithLabel>(14);
        builder.AddComponentParameter(15, "Label", LocalizationHelper.Localize<ExecuteSystemCommand>(this, "ExecutableParams"));
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<TextInput<string>>(17);
            childBuilder.AddComponentParameter(18, "Value", _executableParams);
            childBuilder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _executableParams = value));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    public override string TaskId { get; } = "SCHEDULE_TASK_RUN_SYSTEM_COMMAND";

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // The key-only Set*Parameter calls below are given no array, so they come after the base
        // call that receives it.
        base.SetParameters(parameters);
        
        _serverName = SetStringParameter(ServerName);
        _executablePath = SetStringParameter(ExecutablePath);
        _executableParams = SetStringParameter(ExecutableParams);

        // The fields change outside an event handler here, so no re-render happens unless one is
        // requested.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var serverName = GetParameter(_serverName, ServerName);
        var executablePath = GetParameter(_executablePath, ExecutablePath);
        var executableParams = GetParameter(_executableParams, ExecutableParams);

        return [serverName, executablePath, executableParams];
    }
}
