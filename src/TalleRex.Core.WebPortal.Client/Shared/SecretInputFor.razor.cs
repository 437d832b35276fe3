/*
 * Renders a labelled secret field bound to the For expression, optionally paired with a switch
 * that hides the password box while it is on. The switch and the password box are both built
 * inside the label editor's child content. Each of them forwards its value and change callback
 * from the parent, so the parent holds the state for Value and UseExisting. Disabled is applied to
 * both controls.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared;

public class SecretInputFor : ComponentBase
{
    [Parameter, EditorRequired]
    public Expression<Func<string>> For { get; set; } = default!;

    [Parameter]
    public string Value { get; set; } = default!;

    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    [Parameter]
    public bool ShowUseExisting { get; set; } = true;
    [Parameter]
    public bool UseExisting { get; set; } = default!;

    [Parameter]
    public EventCallback<bool> UseExistingChanged { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", For);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
        {
            if (ShowUseExisting)
            {
                content.OpenComponent<CheckBox>(3);
                content.AddComponentParameter(4, "Checked", UseExisting);
                content.AddComponentParameter(5, "CheckedChanged", EventCallback.Factory.Create<bool>(this, UseExistingChanged));
                content.AddComponentParameter(6, "IsSwitch", true);
                content.AddComponentParameter(7, "Disabled", Disabled);
                content.AddComponentParameter(8, "Label", LocalizationHelper.Localize(this, "UseExisting"));
                content.CloseComponent();
            }
            // The password box shows when the switch is hidden or off. ShowUseExisting true with
            // UseExisting true gives only the switch, and true with false gives both.
            // ShowUseExisting false always gives the box, whatever UseExisting holds.
            if (!ShowUseExisting || !UseExisting)
            {
                content.OpenComponent<TextInput<string>>(9);
                content.AddComponentParameter(10, "Value", Value);
                content.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, ValueChanged));
                content.AddComponentParameter(12, "Type", TextInputType.Password);
                content.AddComponentParameter(13, "Autocomplete", Autocomplete.NewPassword);
                content.AddComponentParameter(14, "Disabled", Disabled);
                content.AddComponentParameter(15, "Class", "mt-1");
                content.CloseComponent();
            }
            // Extra content from the parent always follows the inputs, whichever of them are
            // shown.
            content.AddContent(16, ChildContent);
        }));
        builder.CloseComponent();
    }
}
