/*
 * Renders a btn-group made of a toggle button, showing an icon and optional text, and a
 * dropdown-menu with one anchor per entry in Items. Clicking an anchor raises ValueSelected with
 * that entry's Key and then asks JS, via "closeMenu", to close the menu of the element carrying
 * this group's Id. The Id comes from GetHashCode and is used both as the DOM id and as the JS
 * argument.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Diagnostics.CodeAnalysis;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Components.FormControls;

public class DropDownButton<TKey> : ComponentBase
{

    #region Properties

    [Parameter, EditorRequired]
    public string IconClass { get; set; } = "";

    [Parameter]
    public string? Text { get; set; }

    [Parameter]
    public string? Class { get; set; }

    [Parameter, EditorRequired]
    public DropdownItem<TKey>[] Items { get; set; } = null!;

    /// <summary>
    /// Stable across renders of one instance because an object's default hash code does not change.
    /// </summary>
    private string Id => $"dropDownButton{this.GetHashCode()}";

    [Parameter]
    public EventCallback<TKey> ValueSelected { get; set; }
    
    [Inject]
    private IInnerJS<DropDownButton<TKey>> JS { get; set; } = null!;

    #endregion

    #region Methods

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "btn-group " + Class);
        builder.AddAttribute(2, "id", Id);

        builder.OpenElement(4, "button");
        builder.AddAttribute(5, "type", "button");
        // Without Text the button gets "d-inline" and shows only the icon; with Text it gets
        // "has-text".
        builder.AddAttribute(6, "class", "btn btn-success btn-icon rounded waves-effect waves-themed ml-2 " + (string.IsNullOrEmpty(Text) ? "d-inline" : "has-text"));
        builder.AddAttribute(7, "data-toggle", "dropdown");
        builder.AddAttribute(8, "aria-haspopup", "true");
        builder.AddAttribute(9, "aria-expanded", "false");
        builder.OpenElement(11, "i");
        builder.AddAttribute(12, "class", IconClass);
        builder.CloseElement();
        if (!string.IsNullOrEmpty(Text))
        {
            builder.OpenElement(14, "span");
            builder.AddAttribute(15, "class", "dd-btn-text");
            builder.AddContent(17, Text);
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.AddMarkupContent(18, "\r\n    ");

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "dropdown-menu");
        builder.AddAttribute(21, "style");
        // Items is required; its null default makes this loop throw if the parameter is never set.
        foreach (DropdownItem<TKey> item in Items)
        {
            builder.OpenElement(23, "a");
            builder.AddAttribute(24, "class", "dropdown-item");
            builder.AddAttribute(25, "href", "javascript:void(0)");
            // Each anchor gets its own closure over item.Key, so a click reports the key of the
            // clicked entry.
            builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnItemClick(item.Key)));
            builder.AddContent(28, item.Label);
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// ValueSelected is awaited before "closeMenu", so the menu stays open until the parent's
    /// handler finishes. If the handler throws, the menu is not closed.
    /// </summary>
    private Func<Task> OnItemClick(TKey value)
    {
        return async () =>
        {
            await ValueSelected.InvokeAsync(value);
            await JS.InnerInvokeVoidAsync("closeMenu", Id);
        };
    }


    #endregion


}
