/*
 * Renders the risk-detection part of a policy form as five labelled editors, built directly on a
 * RenderTreeBuilder rather than in Razor markup. Each editor wraps one input bound two-way to a
 * property of Model: a number box for the day count, and an enum multi-select each for details,
 * event types, levels and states. Every change callback writes straight into the Model object the
 * parent passed in, so parent and child share that one instance.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

/// <summary>
/// Keeps no state of its own; every value shown and edited lives on Model.
/// </summary>
public class RiskDetection : ComponentBase
{
    [Parameter] public EventCallback<RiskDetectionPolicyUi> ModelChanged { get; set; }
    /// <summary>
    /// Defaults to a fresh instance so the bindings below have an object to read and write before a
    /// parent supplies one. Once the parent passes its own object, edits land in that object.
    /// </summary>
    [Parameter] public RiskDetectionPolicyUi Model { get; set; } = new();

    /// <summary>
    /// Sequence numbers 0 to 27 are literals that rise in source order, including the ones inside
    /// the child fragments. Blazor compares them between renders to match frames, so a new editor
    /// needs its own fixed numbers.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<int>>(0);
        // The lambda names the property rather than passing its value, so the wrapper learns which
        // member this editor belongs to.
        builder.AddComponentParameter(1, "For", (Expression<Func<int>>)(() => Model.RiskDetectionDays));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(child =>
        {
            child.OpenComponent<NumberInput<int>>(3);
            child.AddComponentParameter(4, "Value", Model.RiskDetectionDays);
            // Building the callback with this as receiver makes Blazor re-render this component
            // after the assignment, so the input shows the stored value on the next render.
            child.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.RiskDetectionDays = value));
            child.CloseComponent();
        }));
        builder.CloseComponent();
        // Emits a text line break between adjacent editors.
        builder.AddMarkupContent(6, "\r\n");

        builder.OpenComponent<EditorWithLabelFor<RiskDetailUi[]>>(7);
        builder.AddComponentParameter(8, "For", (Expression<Func<RiskDetailUi[]>>)(() => Model.RiskDetectionDetails));
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(child =>
        {
            child.OpenComponent<EnumMultiDropdownSelector<RiskDetailUi>>(10);
            child.AddComponentParameter(11, "SelectedValues", Model.RiskDetectionDetails);
            // The selector hands back a whole array, which replaces the stored array rather than
            // being merged into it.
            child.AddComponentParameter(12, "SelectedValuesChanged", EventCallback.Factory.Create<RiskDetailUi[]>(this, values => Model.RiskDetectionDetails = values));
            child.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(13, "\r\n");

        builder.OpenComponent<EditorWithLabelFor<RiskEventTypeUi[]>>(14);
        builder.AddComponentParameter(15, "For", (Expression<Func<RiskEventTypeUi[]>>)(() => Model.RiskDetectionEventTypes));
        builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(child =>
        {
            child.OpenComponent<EnumMultiDropdownSelector<RiskEventTypeUi>>(17);
            child.AddComponentParameter(18, "SelectedValues", Model.RiskDetectionEventTypes);
            child.AddComponentParameter(19, "SelectedValuesChanged", EventCallback.Factory.Create<RiskEventTypeUi[]>(this, values => Model.RiskDetectionEventTypes = values));
            child.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(20, "\r\n");

        builder.OpenComponent<EditorWithLabelFor<RiskLevelUi[]>>(21);
        builder.AddComponentParameter(22, "For", (Expression<Func<RiskLevelUi[]>>)(() => Model.RiskDetectionLevels));
        builder.AddComponentParameter(23, "ChildContent", (RenderFragment)(child =>
        {
            child.OpenComponent<EnumMultiDropdownSelector<RiskLevelUi>>(24);
            child.AddComponentParameter(25, "SelectedValues", Model.RiskDetectionLevels);
            child.AddComponentParameter(26, "SelectedValuesChanged", EventCallback.Factory.Create<RiskLevelUi[]>(this, values => Model.RiskDetectionLevels = values));
            child.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(27, "\r\n");

        builder.OpenComponent<EditorWithLabelFor<RiskStateUi[]>>(28);
        builder.AddComponentParameter(29, "For", (Expression<Func<RiskStateUi[]>>)(() => Model.RiskDetectionStates));
        builder.AddComponentParameter(30, "ChildContent", (RenderFragment)(child =>
        {
            child.OpenComponent<EnumMultiDropdownSelector<RiskStateUi>>(31);
            child.AddComponentParameter(32, "SelectedValues", Model.RiskDetectionStates);
            child.AddComponentParameter(33, "SelectedValuesChanged", EventCallback.Factory.Create<RiskStateUi[]>(this, values => Model.RiskDetectionStates = values));
            child.CloseComponent();
        }));
        // No line break follows the last editor, so the output ends with the states selector.
        builder.CloseComponent();
    }
}
