/*
 * Renders the sign-in risk part of a policy model as two labelled editors built directly on a
 * RenderTreeBuilder: a number input for RiskSigninDays and an enum multi-select for
 * RiskSigninStates. Each change callback assigns straight into the shared Model object. Each
 * callback is created with this component as receiver, so Blazor re-renders it after every edit.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public class RiskSignin : ComponentBase
{
    [Parameter] public EventCallback<RiskDetectionPolicyUi> ModelChanged { get; set; }
    /// <summary>
    /// Uses the same model type as the detection editor but touches only the two RiskSignin
    /// properties, so both components can edit one instance side by side.
    /// </summary>
    [Parameter] public RiskDetectionPolicyUi Model { get; set; } = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<int>>(0);
        builder.AddComponentParameter(1, "For", (Expression<Func<int>>)(() => Model.RiskSigninDays));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(child =>
        {
            child.OpenComponent<NumberInput<int>>(3);
            child.AddComponentParameter(4, "Value", Model.RiskSigninDays);
            child.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.RiskSigninDays = value));
            child.CloseComponent();
        }));
        builder.CloseComponent();
        // Text line break separating the two editors; sequence numbers continue at 7 after it.
        builder.AddMarkupContent(6, "\r\n");

        builder.OpenComponent<EditorWithLabelFor<RiskStateUi[]>>(7);
        builder.AddComponentParameter(8, "For", (Expression<Func<RiskStateUi[]>>)(() => Model.RiskSigninStates));
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(child =>
        {
            child.OpenComponent<EnumMultiDropdownSelector<RiskStateUi>>(10);
            child.AddComponentParameter(11, "SelectedValues", Model.RiskSigninStates);
            // A selection change replaces the whole stored array with the one the selector
            // returns.
            child.AddComponentParameter(12, "SelectedValuesChanged", EventCallback.Factory.Create<RiskStateUi[]>(this, values => Model.RiskSigninStates = values));
            child.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
