/*
 * Renders a Bootstrap-style button dropdown: the button shows the item whose key matches
 * SelectedKey, and the menu lists Items, with any item that has children shown as a label above
 * its children. Clicking the button or an item calls JavaScript through the injected interop to
 * show or hide the menu element held in _dropdownMenuRef. Picking an item stores its key, raises
 * SelectedKeyChanged and then OnItemSelected, and re-renders. After a visible render the auto-flip
 * handle is installed once, and the first item can be chosen when no key is set. Keys are matched
 * by comparing their JSON serializations, both for the button content and for the active
 * highlight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

/// <summary>
/// A Dropdown component that can contain a list of items to choose from, and supports multi nested dropdown levels.
/// </summary>
/// <typeparam name="TKey">A Type for all keys.</typeparam>
[InnerJsVersion("1.4")]
public class Dropdown<TKey> : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Filled by the element reference capture during rendering, so it stays default until the menu
    /// div has rendered once; showMenu, hideMenu and the auto-flip install all target it.
    /// </summary>
    private ElementReference _dropdownMenuRef;
    /// <summary>
    /// Handle returned by the auto-flip install; DisposeAsync releases it only when it is non-null.
    /// </summary>
    private Microsoft.JSInterop.IJSObjectReference _autoFlipHandle;
    /// <summary>
    /// Set before the install call is awaited, so a render that finishes during that await does not
    /// install a second handle.
    /// </summary>
    private bool _autoFlipInstalled;

    /// <inheritdoc />
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // When Visible is false nothing renders, so no menu element is captured.
        if (Visible)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "btn-group " + Class);
            __builder.AddAttribute(2, "b-ojtx4yj104");
            __builder.OpenElement(3, "button");
            __builder.AddAttribute(4, "type", "button");
            __builder.AddAttribute(5, "class", "btn dropdown-toggle " + ButtonClass + " " + EnumHelper.GetText(Style) + " " + (Disabled ? "disabled" : string.Empty));
            __builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BtnClick));
            __builder.AddAttribute(7, "data-toggle", "dropdown");
            __builder.AddAttribute(8, "aria-haspopup", "true");
            __builder.AddAttribute(9, "aria-expanded", "false");
            __builder.AddAttribute(10, "b-ojtx4yj104");
            // A null Items means the items are still loading, so the button shows a spinner; an
            // empty sequence instead renders an empty button and menu.
            if (Items == null)
            {
                __builder.AddMarkupContent(11, "<i class=\"fad fa-spinner-third fa-spin\" b-ojtx4yj104></i>");
            }
            else
            {
                // GetItem returns null when no key matches SelectedKey; default rendering then
                // shows no text because RenderItem uses item?.Label, but a custom ItemTemplate
                // receives null.
                __builder.AddContent(12, RenderItem(GetItem(Items)));
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(13, "\r\n\r\n        ");
            __builder.OpenElement(14, "div");
            __builder.AddAttribute(15, "class", "dropdown-menu " + DropDownClass);
            __builder.AddAttribute(16, "b-ojtx4yj104");
            // The reference is assigned after the render is applied, which is why it is first
            // usable in OnAfterRenderAsync.
            __builder.AddElementReferenceCapture(17, __value => _dropdownMenuRef = __value);
            if (Items != null)
            {
                foreach (var item in Items)
                {
                    // An item with children becomes a group whose label is not clickable; only
                    // that item's direct children are rendered as selectable links.
                    if (item.Items != null && item.Items.Length > 0)
                    {
                        __builder.OpenElement(18, "div");
                        __builder.AddAttribute(19, "class", "dropdown-multilevel");
                        __builder.AddAttribute(20, "b-ojtx4yj104");
                        __builder.OpenElement(21, "div");
                        __builder.AddAttribute(22, "class", "dropdown-multilevel-label");
                        __builder.AddAttribute(23, "b-ojtx4yj104");
                        __builder.AddContent(24, RenderItem(item));
                        __builder.CloseElement();
                        foreach (var child in item.Items)
                        {
                            __builder.OpenElement(25, "a");
                            __builder.AddAttribute(26, "class", "dropdown-item dropdown-item-nested " + ItemActiveClass(child) + " " + (child.Disabled ? "disabled" : string.Empty));
                            __builder.AddAttribute(27, "href", "javascript:void(0);");
                            // The lambda captures the loop variable child, so each link selects
                            // its own item.
                            __builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => ChangeSelectedItem(child)));
                            __builder.AddAttribute(29, "b-ojtx4yj104");
                            __builder.AddContent(30, RenderItem(child));
                            __builder.CloseElement();
                        }
                        __builder.CloseElement();
                    }
                    else
                    {
                        __builder.OpenElement(31, "a");
                        __builder.AddAttribute(32, "class", "dropdown-item " + ItemActiveClass(item) + " " + (item.Disabled ? "disabled" : string.Empty));
                        __builder.AddAttribute(33, "href", "javascript:void(0);");
                        __builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => ChangeSelectedItem(item)));
                        __builder.AddAttribute(35, "b-ojtx4yj104");
                        __builder.AddContent(36, RenderItem(item));
                        __builder.CloseElement();
                    }
                }
            }
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }

    /// <summary>
    /// Classes applied to the Dropdown.
    /// </summary>
    [Parameter]
    public string Class { get; set; }

    /// <summary>
    /// Classes applied to the selected item.
    /// </summary>
    [Parameter]
    public string ButtonClass { get; set; }

    /// <summary>
    /// If True, the Dropdown will be disabled.
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// The Style of the Dropdown Menu. The menu will expand to full width of larger screens when 'full' is set.
    /// </summary>
    [Parameter]
    public string DropDownClass { get; set; }

    /// <summary>
    /// The Selected Key of the Dropdown.
    /// </summary>
    [Parameter]
    public TKey SelectedKey { get; set; }

    /// <summary>
    /// Event that is called after the SelectedKey has changed.
    /// </summary>
    [Parameter]
    public EventCallback<TKey> SelectedKeyChanged { get; set; }

    /// <summary>
    /// If True, the first item will be selected.
    /// </summary>
    [Parameter]
    public bool IsFirstSelectedByDefault { get; set; }

    /// <summary>
    /// The Items of the Dropdown.
    /// </summary>
    [Parameter]
    public IEnumerable<DropdownItem<TKey>> Items { get; set; }

    /// <summary>
    /// Event that's called when an Item is selected.
    /// </summary>
    [Parameter]
    public EventCallback<DropdownItem<TKey>> OnItemSelected { get; set; }

    /// <summary>
    /// The Style of the Dropdown.
    /// </summary>
    [Parameter]
    public Button.ButtonStyle Style { get; set; }

    /// <summary>
    /// If false this component will not render.
    /// </summary>
    [Parameter]
    public bool Visible { get; set; } = true;

    private string ItemActiveClass(DropdownItem<TKey> item)
    {
        // Comparing JSON text lets keys of reference types with equal content match; for example,
        // key 5 and SelectedKey 5 both serialize to "5". A null SelectedKey serializes to "null",
        // so it matches an item whose key is null.
        if (JsonSerializer.Serialize(item.Key) == JsonSerializer.Serialize(SelectedKey))
            return "active";

        return string.Empty;
    }

    private async Task ChangeSelectedItem(DropdownItem<TKey> item)
    {
        // The menu is hidden before any callback runs, so it closes even if a handler awaits a
        // long operation.
        await Js.InnerInvokeVoidAsync("hideMenu", _dropdownMenuRef);
        // The local value is set first, so the highlight and button text update even when the
        // parent does not bind SelectedKey.
        SelectedKey = item.Key;
        await SelectedKeyChanged.InvokeAsync(item.Key);
        if (OnItemSelected.HasDelegate)
            await OnItemSelected.InvokeAsync(item);
        StateHasChanged();
    }

    /// <inheritdoc />
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // The check sits outside firstRender because the component may be invisible on its first
        // render; installation then waits for the first render in which the menu exists.
        if (Visible && !_autoFlipInstalled)
        {
            _autoFlipInstalled = true;
            _autoFlipHandle = await CommonJs.InstallBootstrapDropdownAutoFlip(_dropdownMenuRef);
        }

        if (IsFirstSelectedByDefault)
        {
            // Only a default key triggers the choice, and only the first top-level item is used,
            // never a nested child.
            if (Equals(SelectedKey, default(TKey)) && Items != null && Items is not null &&
                Items.Any())
            {
                var firstItem = Items.First();
                SelectedKey = firstItem.Key;
                await SelectedKeyChanged.InvokeAsync(firstItem.Key);
                if (OnItemSelected.HasDelegate)
                    await OnItemSelected.InvokeAsync(firstItem);
                // If the first key is itself default, SelectedKey stays default and the condition
                // above stays true on each render. Skipping StateHasChanged in that case avoids an
                // endless render loop.
                if (!Equals(firstItem.Key, default(TKey)))
                    StateHasChanged();
            }
        }
    }

    /// <summary>
    /// Renders items for the button and list items.
    /// </summary>
    [Parameter]
    public RenderFragment<DropdownItem<TKey>> ItemTemplate { get; set; }

    private RenderFragment RenderItem(DropdownItem<TKey> item)
    {
        if (ItemTemplate != null)
            return ItemTemplate(item);

        // This fragment is built separately, so its sequence number 37 only needs to stay constant
        // within it.
        return __builder => { __builder.AddContent(37, item?.Label); };
    }

    /// <summary>
    /// Returns the item that is currently selected.
    /// </summary>
    protected virtual DropdownItem<TKey> GetItem(IEnumerable<DropdownItem<TKey>> items)
    {
        // A depth-first search that checks each item before its children and returns the first
        // match. For example, a top-level item and a nested child that share a key resolve to the
        // top-level item.
        foreach (var item in items)
        {
            if (JsonSerializer.Serialize(item.Key) == JsonSerializer.Serialize(SelectedKey))
                return item;

            if (item.Items != null && item.Items.Length > 0)
            {
                var found = GetItem(item.Items);
                if (found != null)
                    return found;
            }
        }

        return null;
    }

    private async Task BtnClick() =>
        await Js.InnerInvokeVoidAsync("showMenu", _dropdownMenuRef);

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        // The handle is told to dispose before the reference is released, so the script can remove
        // what it installed. The two caught exceptions cover a JavaScript connection that is
        // already gone and a runtime that is already disposed.
        if (_autoFlipHandle != null)
        {
            try
            {
                await _autoFlipHandle.InvokeVoidAsync("dispose");
                await _autoFlipHandle.DisposeAsync();
            }
            catch (Microsoft.JSInterop.JSDisconnectedException) { }
            catch (ObjectDisposedException) { }
        }
        await Js.DisposeAsync();
    }

    [Inject]
    private CommonJS CommonJs { get; set; }

    [Inject]
    private IInnerJS<Dropdown<object>> Js { get; set; }
}
