/*
 * Renders a styled checkbox or switch whose input is tied to its label or labels by an id taken
 * from the component instance. The parent owns the checked state through the Checked parameter.
 * Browser change events go through InternalChecked, which writes Checked and raises CheckedChanged
 * and OnChanged only when the value really differs, so the component supports two-way binding on
 * Checked.
 */
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.FormControls;

public class CheckBox : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // When the __internal_stopPropagation_onclick parameter is true, clicks on the wrapper do
        // not bubble up to ancestor elements; when it is false they do.
        Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder, 1, "onclick", __internal_stopPropagation_onclick);
        // Switch mode replaces the checkbox classes. Class is appended after a space, so a null
        // Class leaves only a trailing space.
        __builder.AddAttribute(2, "class", (IsSwitch ? "custom-switch" : "custom-control custom-checkbox") + " " + Class);
        __builder.AddAttribute(3, "b-lj44m5bq4r");
        __builder.OpenElement(4, "input");
        __builder.AddAttribute(5, "class", "custom-control-input");
        __builder.AddAttribute(6, "type", "checkbox");
        __builder.AddAttribute(7, "id", GetId());
        __builder.AddAttribute(8, "disabled", Disabled);
        // The input reads and writes InternalChecked. The binder turns the change event's value
        // into a bool and runs the setter. SetUpdatesAttributeName marks checked as the attribute
        // this event updates, so the renderer keeps the DOM checked state in step with the bound
        // value.
        __builder.AddAttribute(9, "checked", Microsoft.AspNetCore.Components.BindConverter.FormatValue(InternalChecked, (System.Globalization.CultureInfo)null));
        __builder.AddAttribute<Microsoft.AspNetCore.Components.ChangeEventArgs>(10, "onchange", Microsoft.AspNetCore.Components.EventCallbackFactoryBinderExtensions.CreateBinder(Microsoft.AspNetCore.Components.EventCallback.Factory, (object)this, new System.Action<bool>((bool __value) => { InternalChecked = __value; }), InternalChecked, (System.Globalization.CultureInfo)null));
        __builder.SetUpdatesAttributeName("checked");
        __builder.AddAttribute(11, "b-lj44m5bq4r");
        __builder.CloseElement();
        __builder.AddMarkupContent(12, "\r\n    ");
        __builder.OpenElement(13, "label");
        __builder.AddAttribute(14, "class", "custom-control-label vertical-align-middle " + LabelClass);
        __builder.AddAttribute(15, "for", GetId());
        __builder.AddAttribute(16, "b-lj44m5bq4r");
        if (ShowMark)
        {
            __builder.AddMarkupContent(17, "<i class=\"fas fa-check\" b-lj44m5bq4r></i>");
        }
        // In checkbox mode the text sits inside the first label. In switch mode that label holds
        // only the optional mark, and the text moves to a second label that is rendered only when
        // Label is non-empty.
        if (!IsSwitch)
        {
            __builder.AddContent(18, Label);
        }
        __builder.CloseElement();
        if (IsSwitch && !string.IsNullOrEmpty(Label))
        {
            __builder.OpenElement(19, "label");
            __builder.AddAttribute(20, "class", "custom-control-label-text");
            __builder.AddAttribute(21, "for", GetId());
            __builder.AddAttribute(22, "b-lj44m5bq4r");
            __builder.AddContent(23, Label);
            __builder.CloseElement();
        }
        __builder.CloseElement();
    }

    /// <summary>
    /// Both labels point at this id. It is built from the component instance's hash code, so it
    /// stays the same across renders of one instance.
    /// </summary>
    public string GetId()
    {
        return "checkBox" + GetHashCode().ToString();
    }

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public string Label { get; set; }

    [Parameter]
    public string LabelClass { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public bool IsSwitch { get; set; }

    [Parameter]
    public bool ShowMark { get; set; }

    /// <summary>
    /// Setting the same value does nothing. A real change updates Checked, then starts
    /// CheckedChanged (for binding on Checked) and OnChanged in that order, without waiting for
    /// either to finish.
    /// </summary>
    public bool InternalChecked
    {
        get
        {
            return Checked;
        }
        set
        {
            if (Checked != value)
            {
                Checked = value;
                CheckedChanged.InvokeAsync(value);
                OnChanged.InvokeAsync(value);
            }
        }
    }

    [Parameter]
    public bool Checked { get; set; }

    [Parameter]
    public EventCallback<bool> CheckedChanged { get; set; }

    [Parameter]
    public EventCallback<bool> OnChanged { get; set; }

    [Parameter]
    public bool __internal_stopPropagation_onclick { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }
}
