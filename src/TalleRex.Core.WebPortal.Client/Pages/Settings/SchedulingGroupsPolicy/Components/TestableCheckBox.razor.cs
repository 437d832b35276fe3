/*
 * Renders a checkbox for a model field that can be switched into a per-field test mode. In test
 * mode, edits are written as a test value into the shared TestModeActions list instead of being
 * reported through CheckedChanged. The field name taken from For is the key for every read and
 * write of that list, and it is refreshed in OnParametersSet before each render. A flask button in
 * a tooltip turns the mark on or off. While a field is marked, a root option is shown checked and
 * disabled, a sub-option stays editable, and a badge shows the test state next to the real Checked
 * value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq.Expressions;
using TooltipComponent = TalleRex.Core.WebPortal.Components.FormControls.Tooltip.Tooltip;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components;

public class TestableCheckBox<T> : ComponentBase
{
    [Parameter, EditorRequired] public Expression<Func<T>> For { get; set; } = default!;

    /// <summary>
    /// Displayed value when not in test mode.
    /// </summary>
    [Parameter] public bool Checked { get; set; }

    // Trigger 'Changed' / 'ValueChanged' when using @bind-Checked="Model.Checked"
    [Parameter] public EventCallback<bool> CheckedChanged { get; set; }

    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// Indicates that the option is a sub-option of another option. In test mode a sub-option stays editable
    /// and keeps its own test value instead of being forced on.
    /// </summary>
    [Parameter] public bool IsSubOption { get; set; }

    [Parameter, EditorRequired] public List<string> TestModeActions { get; set; } = default!;

    /// <summary>
    /// Holds the key for this field in TestModeActions. It stays empty until OnParametersSet has
    /// run once.
    /// </summary>
    private string _actionKey = string.Empty;

    private bool IsTestMode => SchedulingActionMark.IsMarked(TestModeActions, _actionKey);

    /// <summary>
    /// Only root options are forced on. A sub-option in test mode keeps whatever test value it has.
    /// </summary>
    private bool IsForcedOn => IsTestMode && !IsSubOption;

    /// <summary>
    /// For example, a sub-option in test mode with a stored test value of false shows unchecked
    /// even when Checked is true. Outside test mode, Checked is shown unchanged.
    /// </summary>
    private bool DisplayChecked => IsForcedOn || (
        IsTestMode
            ? SchedulingActionMark.GetTestValue(TestModeActions, _actionKey, Checked)
            : Checked
    );

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Gives "testable testable--on" in test mode when the box shows checked, and "testable
        // testable--inert" when it shows unchecked. Outside test mode only "testable " is added.
        builder.AddAttribute(1, "class", "testable " + (IsTestMode ? (DisplayChecked ? "testable--on" : "testable--inert") : null));

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "testable__row");

        builder.OpenComponent<CheckBoxWithValidatorFor<T>>(4);
        builder.AddComponentParameter(5, "Checked", DisplayChecked);
        // Changes go through OnCheckedChanged rather than straight to the parent, so in test mode
        // the bound model value is left untouched.
        builder.AddComponentParameter(6, "CheckedChanged", EventCallback.Factory.Create<bool>(this, OnCheckedChanged));
        builder.AddComponentParameter(7, "For", For);
        // Disabling a forced-on option keeps its displayed and stored test value at true.
        builder.AddComponentParameter(8, "Disabled", Disabled || IsForcedOn);
        builder.CloseComponent();

        builder.OpenComponent<TooltipComponent>(9);
        builder.AddComponentParameter(10, "Title", IsTestMode
            ? LocalizationHelper.Localize(this, "Tooltip_StopTesting", null)
            : LocalizationHelper.Localize(this, "Tooltip_TestThisSetting", null));
        builder.AddComponentParameter(11, "Placement", TooltipPlacement.Left);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(flask =>
        {
            flask.OpenElement(13, "button");
            flask.AddAttribute(14, "type", "button");
            flask.AddAttribute(15, "class", "testable__flask");
            // The pressed state mirrors IsTestMode, so the tooltip title and this flag always
            // switch together.
            flask.AddAttribute(16, "aria-pressed", IsTestMode ? "true" : "false");
            flask.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleTestMode));
            flask.AddMarkupContent(18, "<i class=\"fas fa-flask\"></i>");
            flask.CloseElement();
        }));
        builder.CloseComponent();

        builder.CloseElement();

        if (IsTestMode)
        {
            builder.OpenElement(19, "div");
            // A test value of off gets the inert style and a warning icon, so the user can see the
            // setting is being tested as disabled.
            builder.AddAttribute(20, "class", "testable__badge " + (DisplayChecked ? null : "testable__badge--inert"));
            builder.OpenElement(21, "i");
            builder.AddAttribute(22, "class", "fas " + (DisplayChecked ? "fa-flask" : "fa-exclamation-triangle"));
            builder.CloseElement();
            // The badge text is chosen by the test state, while its argument is the real Checked
            // value. This lets both values be read at once.
            builder.AddContent(23, LocalizationHelper.LocalizeFormat(this,
                DisplayChecked ? "Badge_TestOn" : "Badge_TestOff",
                new object[] { LocalizationHelper.Localize(this, Checked ? "Word_On" : "Word_Off", null) }));
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected override void OnParametersSet()
    {
        _actionKey = FieldIdentifier.Create(For).FieldName;

        // A forced-on option must carry an "on" test value.
        if (IsForcedOn && !SchedulingActionMark.GetTestValue(TestModeActions, _actionKey, false))
            SchedulingActionMark.SetTestValue(TestModeActions, _actionKey, true);
    }

    private async Task OnCheckedChanged(bool value)
    {
        // In test mode the parent is never notified, so only the test value changes.
        if (IsTestMode)
            SchedulingActionMark.SetTestValue(TestModeActions, _actionKey, value);
        else
            await CheckedChanged.InvokeAsync(value);
    }

    private void ToggleTestMode()
    {
        if (IsTestMode)
        {
            SchedulingActionMark.Clear(TestModeActions, _actionKey);
        }
        else
        {
            // A sub-option starts from its Checked value; a root option is tested as on.
            SchedulingActionMark.Mark(TestModeActions, _actionKey, IsSubOption ? Checked : true);
        }
    }
}
