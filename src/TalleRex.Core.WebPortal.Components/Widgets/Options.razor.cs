/*
 * Presents a menu of named on/off options from Data, with clear, remove and refresh actions. Each
 * action is forwarded to its parent callback only when a delegate is bound. An option change hands
 * the whole Data dictionary to OnChanged. Unlike the other widgets, setup runs in
 * OnAfterRenderAsync, which obtains a JS object reference for the menu button on first render.
 * DisposeAsync calls its dispose and releases it, and _isDisposed covers a setup call that
 * finishes after disposal.
 */
using System;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Components.Widgets;

public partial class Options : Microsoft.AspNetCore.Components.ComponentBase, IAsyncDisposable
{
    #region Fields

    /// <summary>
    /// Null before first-render setup completes and again after DisposeAsync.
    /// </summary>
    private Microsoft.JSInterop.IJSObjectReference _menuClickOutside;

    private Microsoft.AspNetCore.Components.ElementReference _btnMenu;

    /// <summary>
    /// Set by DisposeAsync or on ObjectDisposedException; prevents setup after disposal.
    /// </summary>
    private bool _isDisposed;

    #endregion Fields

    #region Properties

    [Microsoft.AspNetCore.Components.Inject]
    private CommonJS CommonJs { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    private Microsoft.JSInterop.IJSRuntime JsRuntime { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    private Microsoft.Extensions.Localization.IStringLocalizer<Options> Localizer { get; set; }

    #endregion Properties

    #region Parameters

    [Microsoft.AspNetCore.Components.Parameter]
    public System.Collections.Generic.IDictionary<string, bool> Data { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public bool IsSaving { get; set; } = false;

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback<System.Collections.Generic.IDictionary<string, bool>> OnChanged { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback OnClear { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback OnRemove { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback OnRefresh { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.RenderFragment RefreshContent { get; set; }

    #endregion Parameters

    #region Methods

    protected override async System.Threading.Tasks.Task OnAfterRenderAsync(bool firstRender)
    {
        try
        {
            if (_isDisposed)
            {
                return;
            }

            if (firstRender)
            {
                // Only possible after the first render, when the button's element reference has
                // been assigned.
                _menuClickOutside = await CommonJs.InitMenuClickOutside(_btnMenu);

                // Disposal may have run while the setup call was pending; release the handler now.
                if (_isDisposed)
                {
                    // If the component was disposed while awaiting, the new reference is released
                    // immediately rather than kept.
                    await DisposeAsync();
                }
            }
        }
        catch (ObjectDisposedException)
        {
            // Marks the component disposed so later renders do nothing.
            _isDisposed = true;
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    private async System.Threading.Tasks.Task Changed(bool value)
    {
        // Sends the whole Data dictionary rather than the single toggled value; invoking an
        // unbound EventCallback completes without effect.
        await OnChanged.InvokeAsync(Data);
    }

    private async System.Threading.Tasks.Task Clear()
    {
        if (OnClear.HasDelegate)
        {
            await OnClear.InvokeAsync();
        }
    }

    private async System.Threading.Tasks.Task Remove()
    {
        if (OnRemove.HasDelegate)
        {
            await OnRemove.InvokeAsync();
        }
    }

    private async System.Threading.Tasks.Task Refresh()
    {
        if (OnRefresh.HasDelegate)
        {
            await OnRefresh.InvokeAsync();
        }
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        // Set before awaiting so that an in-flight setup call sees it and releases its own
        // reference.
        _isDisposed = true;

        if (_menuClickOutside != null)
        {
            // The JS-side dispose runs before the reference is released; clearing the field makes
            // a second call a no-op.
            await _menuClickOutside.InvokeVoidAsync("dispose");
            await _menuClickOutside.DisposeAsync();
            _menuClickOutside = null;
        }
    }

    #endregion Methods
}
