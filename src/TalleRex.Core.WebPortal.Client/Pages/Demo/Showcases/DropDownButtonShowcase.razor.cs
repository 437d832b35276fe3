/*
 * Renders an icon-only dropdown button with three string-keyed actions and a line showing the last
 * action chosen. The button reports a choice through ValueSelected, which calls OnSelected.
 * OnSelected stores the string in _last, and because the callback's receiver is this component, it
 * re-renders and the line updates.
 */
using System;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

/// <summary>
/// Showcase for <c>DropDownButton</c> (icon-only button that opens a
/// dropdown menu of actions).
/// </summary>
public class DropDownButtonShowcase : ComponentBase
{
    /// <summary>
    /// The item type DropdownItem&lt;string&gt; matches the string type argument of DropDownButton
    /// below, so ValueSelected delivers strings; the field is readonly, so the same array is passed
    /// on every render.
    /// </summary>
    private readonly DropdownItem<string>[] _items = new[]
    {
        new DropdownItem<string>("edit", "Edit"),
        new DropdownItem<string>("clone", "Clone"),
        new DropdownItem<string>("delete", "Delete"),
    };

    /// <summary>
    /// Null until the first selection, so the Last action line starts out showing only its label.
    /// </summary>
    private string? _last;

    /// <summary>
    /// Keeps only the most recent string; earlier choices are overwritten, not collected.
    /// </summary>
    private void OnSelected(string key) => _last = key;

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ShowcaseSection>(0);
        __builder.AddComponentParameter(1, nameof(ShowcaseSection.Id), "drop-down-button");
        __builder.AddComponentParameter(2, nameof(ShowcaseSection.Title), "DropDownButton");
        __builder.AddAttribute(3, nameof(ShowcaseSection.Subtitle), (RenderFragment)((__builder2) => {
            __builder2.AddContent(4, "Icon-only button that opens a dropdown menu of actions");
        }));
        __builder.AddAttribute(5, nameof(ShowcaseSection.Body), (RenderFragment)((__builder2) => {
            __builder2.OpenElement(6, "div");
            __builder2.AddAttribute(7, "class", "demo-section");
            __builder2.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span>IconClass + items list</span></div>\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.DropDownButton<System.String>>(9);
            // A Font Awesome class pair that supplies the button's only visible content, since
            // this button has no text label.
            __builder2.AddComponentParameter(10, "IconClass", "fas fa-ellipsis-v");
            __builder2.AddComponentParameter(11, "Items", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownItem<System.String>[]>(this._items));
            __builder2.AddComponentParameter(12, "ValueSelected", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, new Action<System.String>(OnSelected))));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(13, "\r\n            ");
            __builder2.OpenElement(14, "div");
            __builder2.AddAttribute(15, "class", "mt-2");
            __builder2.AddContent(16, "Last action: ");
            __builder2.AddContent(17, _last);
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
