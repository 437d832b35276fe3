/*
 * Renders a demo section with a multi-select checkbox list over four permission-like string items
 * and a text line that echoes the current selection. _items feeds the list, and _selected is
 * passed in as the selection. _selected is replaced as a whole whenever the list reports a change
 * through SelectedItemsChanged. That callback is created with this component as its receiver, so
 * each change re-renders the section and the echo line reads the new array.
 */
using System;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

/// <summary>
/// Showcase for <c>CheckBoxList</c>.
/// </summary>
public class CheckBoxListShowcase : ComponentBase
{
    /// <summary>
    /// Readonly, so the same array reaches the list on every render; each Value here is a string
    /// that can appear in _selected.
    /// </summary>
    private readonly CheckBoxListItem<string>[] _items = new[]
    {
        new CheckBoxListItem<string> { Value = "read", Label = "Read" },
        new CheckBoxListItem<string> { Value = "write", Label = "Write" },
        new CheckBoxListItem<string> { Value = "delete", Label = "Delete" },
        new CheckBoxListItem<string> { Value = "admin", Label = "Admin" },
    };

    /// <summary>
    /// Starts with two of the four values; it must stay non-null because string.Join below throws
    /// on a null array.
    /// </summary>
    private string[] _selected = new[] { "read", "write" };

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Sequence numbers are fixed literals that the renderer uses to match output between
        // renders, so new calls need their own unique numbers, kept rising in source order.
        __builder.OpenComponent<ShowcaseSection>(0);
        __builder.AddComponentParameter(1, nameof(ShowcaseSection.Id), "checkbox-list");
        __builder.AddComponentParameter(2, nameof(ShowcaseSection.Title), "CheckBoxList");
        __builder.AddAttribute(3, nameof(ShowcaseSection.Subtitle), (RenderFragment)((__builder2) => {
            __builder2.AddContent(4, "Multi-select checkbox list bound to CheckBoxListItem<T>[]");
        }));
        __builder.AddAttribute(5, nameof(ShowcaseSection.Body), (RenderFragment)((__builder2) => {
            __builder2.OpenElement(6, "div");
            __builder2.AddAttribute(7, "class", "demo-section");
            __builder2.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Default</h3>\r\n                <span></span></div>\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList.CheckBoxList<string>>(9);
            __builder2.AddComponentParameter(10, "Items", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList.CheckBoxListItem<string>[]>(this._items));
            __builder2.AddComponentParameter(11, "SelectedItems", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String[]>(this._selected));
            __builder2.AddComponentParameter(12, "SelectedItemsChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.String[]>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.String[]>(this, new Action<global::System.String[]>((__value) => {
                // Assigns the incoming array instead of editing the old one, so the list and the
                // echo line read the same instance.
                this._selected = __value;
            }))));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(13, "\r\n            ");
            __builder2.OpenElement(14, "div");
            __builder2.AddAttribute(15, "class", "mt-2");
            __builder2.AddContent(16, "Selected: ");
            // With the initial selection this prints "read, write"; an empty array prints nothing
            // after the label.
            __builder2.AddContent(17, string.Join(", ", _selected));
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
