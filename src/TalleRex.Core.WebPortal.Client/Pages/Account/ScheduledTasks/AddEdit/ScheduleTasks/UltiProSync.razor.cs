/*
 * Builds the editor for the sync schedule task: a text box for the notification email address and
 * two checkboxes, one for test mode and one for skipping after hours. Each control is bound to a
 * private field, and each change callback writes straight into that field. SetParameters fills the
 * fields from the stored parameters through the base class's typed helpers, and GetParameters
 * writes them back under the same three keys. The class has no Validate override of its own.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class UltiProSync : ScheduleTaskBase
{
    #region Local properties
    private string _emailAddressToNotify;
    private bool _testMode;
    private bool _skipAfterHours;

    /// <summary>
    /// These keys must match between SetParameters and GetParameters, because they are what links a
    /// stored value to its field.
    /// </summary>
    private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";
    private const string TestMode = "TEST_MODE";
    /// <summary>
    /// The skip-after-hours checkbox is stored under the key NOT_ESCALATE_AFTER_HOURS, not under a
    /// key that matches its own name.
    /// </summary>
    private const string SkipAfterHours = "NOT_ESCALATE_AFTER_HOURS";
    #endregion

    public override string TaskId { get; } = "SCHEDULE_TASK_ULTIPRO_SYNC";

    /// <summary>
    /// Keep the sequence numbers as constant literals that are unique within this method, so
    /// Blazor's diffing can match elements across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<UltiProSync>(this, "EmailAddressToNotify", null));
        builder.AddAttribute(2, "ChildContent", new RenderFragment(childBuilder =>
        {
            childBuilder.OpenComponent<TextInput<string>>(3);
            childBuilder.AddComponentParameter(4, "Value", _emailAddressToNotify);
            childBuilder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _emailAddressToNotify = value));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(6, "\r\n\r\n");
        builder.OpenComponent<FormGroup>(7);
        builder.AddAttribute(8, "ChildContent", new RenderFragment(childBuilder =>
        {
            childBuilder.OpenComponent<CheckBox>(9);
            childBuilder.AddComponentParameter(10, "Label", LocalizationHelper.Localize<UltiProSync>(this, "TestMode", null));
            childBuilder.AddComponentParameter(11, "Checked", _testMode);
            childBuilder.AddComponentParameter(12, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _testMode = value));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\r\n\r\n");
        builder.OpenComponent<FormGroup>(14);
        builder.AddAttribute(15, "ChildContent", new RenderFragment(childBuilder =>
        {
            childBuilder.OpenComponent<CheckBox>(16);
            childBuilder.AddComponentParameter(17, "Label", LocalizationHelper.Localize<UltiProSync>(this, "SkipAfterHours", null));
            childBuilder.AddComponentParameter(18, "Checked", _skipAfterHours);
            childBuilder.AddComponentParameter(19, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _skipAfterHours = value));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        // As in the other task editors here, base.SetParameters receives the array first, and only
        // then do the typed reads fill the three fields.
        base.SetParameters(parameters);

        _emailAddressToNotify = SetStringParameter(EmailAddressToNotify);
        _testMode = SetBooleanParameter(TestMode);
        _skipAfterHours = SetBooleanParameter(SkipAfterHours);

        // Re-renders so the controls show the values that were just loaded.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var emailAddressParameter = GetParameter(_emailAddressToNotify, EmailAddressToNotify);
        var testMode = GetParameter(_testMode, TestMode);
        var skipAfterHours = GetParameter(_skipAfterHours, SkipAfterHours);
        // Returns one entry per field, in a fixed order: email, test mode, then skip-after-hours.
        return new[] { emailAddressParameter, testMode, skipAfterHours };
    }
}
