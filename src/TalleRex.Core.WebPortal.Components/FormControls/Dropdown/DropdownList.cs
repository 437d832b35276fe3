using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
    public partial class DropdownList<TItem>
{
    #region Fields and Properties

    private string _dropdownId = "";

    private ElementReference _dropdownRef;

    private IJSObjectReference? _autoFlipHandle;

    #endregion

    #region Methods

    protected override void OnInitialized()
    {
        // The id ties the button to the menu via aria-labelledby; it derives from the instance
        // hash code, which need not be unique across instances.
        _dropdownId = $"dropdown_{this.GetHashCode()}";

        if (string.IsNullOrEmpty(this.Placeholder))
        {
            this.Placeholder = this.Loc["Placeholder"];
        }
    }

    /// <summary>
    /// The auto-flip handler is installed once, after the first render, because the menu element
    /// reference is only captured then.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // pass the JS handle into the interop
            _autoFlipHandle = await CommonJs.InstallBootstrapDropdownAutoFlip(_dropdownRef);
        }
    }
                    

    /// <summary>
    /// Callers see SelectedItemChanged raised before the menu is hidden; subclasses should call
    /// this base first to keep that order.
    /// </summary>
    protected virtual async Task OnItemSelected(TItem item)
    {
        SelectedItem = item;
        await SelectedItemChanged.InvokeAsync(SelectedItem);
        await this.JS.InnerInvokeVoidAsync("hideMenu", this._dropdownRef);
    }

    /// <summary>
    /// Disposes any JavaScript object references managed by the component, ensuring that resources are released
    /// asynchronously when the component is no longer needed.
    /// </summary>
    /// <remarks>Call this method when the component is being removed from the render tree to avoid memory
    /// leaks and ensure proper cleanup of JavaScript interop resources. This method is typically invoked by the Blazor
    /// framework during component disposal.</remarks>
    /// <returns>A ValueTask that represents the asynchronous dispose operation.</returns>
    public async ValueTask DisposeAsync()
    {
        // The handle is null if the first render never completed, so there is nothing to release.
        if (_autoFlipHandle != null)
        {
            try
            {
                // The script-side dispose runs before the reference is released, so its listeners
                // are removed while the object is still reachable.
                await _autoFlipHandle.InvokeVoidAsync("dispose");
                await _autoFlipHandle.DisposeAsync();
            }
            catch (JSDisconnectedException) { }
            catch (ObjectDisposedException) { }
        }
    }

    /// <summary>
    /// Renders a bootstrap dropdown button with one menu entry per data source item.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "dropdown " + Class);
        __builder.OpenElement(2, "button");
        __builder.AddAttribute(3, "id", _dropdownId);
        // The disabled state is only a CSS class; the button element itself is not disabled.
        __builder.AddAttribute(4, "class", "btn " + EnumHelper.GetText<ButtonStyle>(ButtonStyle) + " dropdown-toggle " + (Disabled ? "disabled" : string.Empty));
        __builder.AddAttribute(5, "type", "button");
        __builder.AddAttribute(6, "data-toggle", "dropdown");
        __builder.AddAttribute(7, "aria-haspopup", "true");
        __builder.AddAttribute(8, "aria-expanded", "false");
        __builder.OpenElement(9, "span");
        if (DataSource == null)
        {
            __builder.OpenComponent<Spinner>(10);
            __builder.CloseComponent();
        }
        else if (SelectedItem != null)
        {
            // SelectedItem wins over Placeholder only once DataSource is loaded.
            __builder.AddContent(11, TextField == null ? SelectedItem.ToString() : TextField(SelectedItem));
        }
        else
        {
            __builder.AddContent(12, Placeholder);
        }
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.OpenElement(13, "div");
        __builder.AddAttribute(14, "class", "dropdown-menu " + MenuClass);
        __builder.AddAttribute(15, "aria-labelledby", _dropdownId);
        // The captured reference is the menu element, not the button; auto-flip and hideMenu both
        // act on it.
        __builder.AddElementReferenceCapture(16, value => _dropdownRef = value);
        if (DataSource != null)
        {
            foreach (var item in DataSource)
            {
                __builder.OpenElement(17, "button");
                __builder.AddAttribute(18, "class", "dropdown-item");
                __builder.AddAttribute(19, "type", "button");
                // Each menu entry captures its own item, so clicks select the entry that was
                // rendered.
                __builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnItemSelected(item)));
                __builder.AddContent(21, TextField == null ? item?.ToString() : TextField(item));
                __builder.CloseElement();
            }
        }
        __builder.CloseElement();
        __builder.CloseElement();
    }
    #endregion
}
