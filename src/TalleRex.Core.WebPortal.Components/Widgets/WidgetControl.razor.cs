/*
 * Renders a selectable widget card as a label holding an icon, a title and text, and a CheckBox.
 * The checked state lives in IsChecked and is read and written through _isChecked. When the
 * CheckBox reports a change, the setter stores the new value locally and raises IsCheckedChanged,
 * so a parent can bind IsChecked two-way.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Components.Widgets;

public class WidgetControl : ComponentBase
{
    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public string Text { get; set; }

    [Parameter]
    public string IconClassName { get; set; }

    [Parameter]
    public bool IsChecked { get; set; }

    [Parameter]
    public EventCallback<bool> IsCheckedChanged { get; set; }

    /// <summary>
    /// The setter keeps the local copy in step, so the next render shows the new state even before
    /// the parent passes it back.
    /// </summary>
    private bool _isChecked
    {
        get => IsChecked;
        set
        {
            IsChecked = value;
            IsCheckedChanged.InvokeAsync(value);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", "widget-control");

        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", "widget-control__container");

        builder.OpenElement(4, "span");
        // When checked, the icon container also gets the --active modifier class.
        builder.AddAttribute(5, "class", "widget-control__image " + (_isChecked ? "widget-control__image--active" : string.Empty));
        builder.OpenElement(6, "span");
        builder.AddAttribute(7, "class", IconClassName);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "class", "widget-info");
        builder.OpenElement(10, "span");
        builder.AddAttribute(11, "class", "widget-info__title");
        builder.AddContent(12, Title);
        builder.CloseElement();
        builder.OpenElement(13, "span");
        builder.AddAttribute(14, "class", "widget-info__text");
        builder.AddContent(15, Text);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<CheckBox>(16);
        builder.AddAttribute(17, "Checked", _isChecked);
        builder.AddAttribute(18, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool isChecked) => _isChecked = isChecked));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }
}
