/*
 * Edits the zip-files task through a folder path, a zip file path and a checkbox bound to
 * _isUnzip. SetParameters copies the FOLDER, ZIP_FILE and IS_UNZIP values into the three fields
 * and re-renders. The inputs write edits back to those fields. GetParameters returns the three
 * values under the same keys.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class ZipFiles : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_ZIP_FILES";

    /// <summary>
    /// Each key pairs a field with its stored parameter, and SetParameters and GetParameters must
    /// use the same key for a value to round-trip.
    /// </summary>
    private const string Folder = "FOLDER";
    private const string ZipFile = "ZIP_FILE";
    private const string IsUnzip = "IS_UNZIP";

    private string? _folder;
    private string? _zipFile;
    /// <summary>
    /// Stays false until it is loaded or the box is ticked.
    /// </summary>
    private bool _isUnzip;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<EditorWithLabel>(0);
        __builder.AddComponentParameter(1, "Label", (object?) LocalizationHelper.Localize(this, "Folder"));
        __builder.AddAttribute(2, "ChildContent", (RenderFragment) (__builder2 =>
        {
            __builder2.OpenComponent<TextInput<string>>(3);
            __builder2.AddComponentParameter(4, "Value", _folder);
            __builder2.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _folder = __value, _folder)));
            __builder2.CloseComponent();
            // The same VariablesNote hint appears under both path inputs.
            __builder2.AddMarkupContent(6, "\r\n    ");
            __builder2.OpenComponent<Note>(7);
            __builder2.AddComponentParameter(8, "Text", (object?) LocalizationHelper.Localize(this, "VariablesNote"));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\r\n\r\n");
        __builder.OpenComponent<EditorWithLabel>(10);
        __builder.AddComponentParameter(11, "Label", (object?) LocalizationHelper.Localize(this, "ZipFile"));
        __builder.AddAttribute(12, "ChildContent", (RenderFragment) (__builder2 =>
        {
            __builder2.OpenComponent<TextInput<string>>(13);
            __builder2.AddComponentParameter(14, "Value", _zipFile);
            __builder2.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _zipFile = __value, _zipFile)));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(16, "\r\n    ");
            __builder2.OpenComponent<Note>(17);
            __builder2.AddComponentParameter(18, "Text", (object?) LocalizationHelper.Localize(this, "VariablesNote"));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(19, "\r\n\r\n");
        // CheckBox receives its label directly, so the surrounding FormGroup carries no label of
        // its own.
        __builder.OpenComponent<FormGroup>(20);
        __builder.AddAttribute(21, "ChildContent", (RenderFragment) (__builder2 =>
        {
            __builder2.OpenComponent<CheckBox>(22);
            __builder2.AddComponentParameter(23, "Label", (object?) LocalizationHelper.Localize(this, "IsUnzip"));
            __builder2.AddComponentParameter(24, "Checked", (object?) _isUnzip);
            __builder2.AddComponentParameter(25, "CheckedChanged", (object?) EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _isUnzip = __value, _isUnzip)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    public override void SetParameters(Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[]? parameters)
    {
        // This base call runs before the fields are filled, since each Set helper receives only a
        // key.
        base.SetParameters(parameters);

        _folder = SetStringParameter(Folder);
        _zipFile = SetStringParameter(ZipFile);
        // SetBooleanParameter yields a bool, which matches the CheckBox's Checked binding.
        _isUnzip = SetBooleanParameter(IsUnzip);

        // The fields change outside Blazor's parameter flow, so an explicit render is needed to
        // show the loaded values.
        StateHasChanged();
    }

    public override Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[]? GetParameters()
    {
        var folder = GetParameter(_folder, Folder);
        var zipFile = GetParameter(_zipFile, ZipFile);
        var isUnzip = GetParameter(_isUnzip, IsUnzip);

        // Values are returned in the order folder, zip file, unzip flag, with one entry per field,
        // so a new field must be added here to be saved.
        return [folder, zipFile, isUnzip];
    }
}
