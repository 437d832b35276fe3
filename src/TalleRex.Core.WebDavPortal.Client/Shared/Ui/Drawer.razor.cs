/*
 * Renders nothing while IsOpen is false. When open, it shows either a centered modal card or a
 * side drawer, each over a backdrop. The component never changes IsOpen itself: clicks and Escape
 * only raise OnClose, and the parent must clear IsOpen. After each render, OnAfterRenderAsync
 * compares IsOpen with _escAttached and makes exactly one JS attach or detach call pair per
 * transition. It passes a .NET reference so script can call OnEscape. DisposeAsync detaches if
 * still attached and releases the reference and the JS helper.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;

namespace TalleRex.Core.WebDavPortal.Client.Shared.Ui;

public class Drawer : ComponentBase, IAsyncDisposable
{
    [Inject] private IRazorInnerJS<Drawer> InnerJS { get; set; }

    [Parameter] public bool IsOpen { get; set; }
    [Parameter] public EventCallback OnClose { get; set; }
    [Parameter] public string Width { get; set; } = "min(880px, 92vw)";
    [Parameter] public bool CenteredModal { get; set; }
    [Parameter] public string Style { get; set; }
    [Parameter] public RenderFragment ChildContent { get; set; }

    /// <summary>
    /// Created on the first open and reused on later openings. It is disposed only in DisposeAsync.
    /// </summary>
    private DotNetObjectReference<Drawer> _selfRef;
    /// <summary>
    /// Tracks whether the script side currently has the Escape listener and the open flag set.
    /// </summary>
    private bool _escAttached;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!IsOpen)
        {
            return;
        }

        if (CenteredModal)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "modal-backdrop");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClose));
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "modal-card");
            // Clicks inside the card stop here, so they never reach the backdrop's close handler.
            builder.AddEventStopPropagationAttribute(5, "onclick", true);
            builder.AddAttribute(6, "style", Style);
            builder.AddContent(7, ChildContent);
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "drawer-backdrop");
        // Mousedown is used instead of click because a click fires on the common ancestor of press
        // and release. With click, a drag starting inside the panel and ending on the backdrop
        // would close the drawer; with mousedown, only presses that start on the backdrop close
        // it.
        builder.AddAttribute(10, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, OnBackdropMouseDown));
        builder.OpenElement(11, "aside");
        builder.AddAttribute(12, "class", "drawer");
        builder.AddEventStopPropagationAttribute(13, "onmousedown", true);
        // Style comes after width, so a width declared in Style overrides Width.
        builder.AddAttribute(14, "style", $"width: {Width}; {Style}");
        builder.AddContent(15, ChildContent);
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (IsOpen && !_escAttached)
        {
            _selfRef ??= DotNetObjectReference.Create(this);
            await InnerJS.InnerInvokeVoidAsync("attachEsc", _selfRef);
            await InnerJS.InnerInvokeVoidAsync("setDrawerOpen", true);
            _escAttached = true;
        }
        else if (!IsOpen && _escAttached)
        {
            await InnerJS.InnerInvokeVoidAsync("detachEsc");
            await InnerJS.InnerInvokeVoidAsync("setDrawerOpen", false);
            _escAttached = false;
        }
    }

    /// <summary>
    /// Callable from script through _selfRef. It closes the drawer the same way as a backdrop
    /// click.
    /// </summary>
    [JSInvokable]
    public Task OnEscape() => HandleClose();

    private Task HandleClose() => OnClose.InvokeAsync();

    private Task OnBackdropMouseDown(MouseEventArgs e)
    {
        // Only close on left-click outside the panel
        if (e.Button != 0)
        {
            return Task.CompletedTask;
        }
        return HandleClose();
    }

    public async ValueTask DisposeAsync()
    {
        if (_escAttached)
        {
            // Each call is guarded separately, so a failing detach still lets the open-flag reset
            // and the disposals below run.
            try { await InnerJS.InnerInvokeVoidAsync("detachEsc"); } catch { }
            try { await InnerJS.InnerInvokeVoidAsync("setDrawerOpen", false); } catch { }
        }
        _selfRef?.Dispose();
        await InnerJS.DisposeAsync();
    }
}
