/*
 * Wraps caller-supplied filter content in a menu with submit and cancel actions, each forwarded to
 * a parent callback only when one is bound. After the first render a JS object reference is
 * created for the menu button. DisposeAsync calls that object's dispose and releases it. The
 * shared _isDisposed flag lets a setup call that finishes after disposal still release its
 * reference.
 */
using System;
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Components.Widgets;

public partial class Filters : Microsoft.AspNetCore.Components.ComponentBase, IAsyncDisposable
{
    #region Fields

    /// <summary>
    /// Null before the first render's setup completes and after DisposeAsync.
    /// </summary>
    private Microsoft.JSInterop.IJSObjectReference _menuClickOutside;

    private Microsoft.AspNetCore.Components.ElementReference _btnMenu;

    /// <summary>
    /// Set by DisposeAsync or when an ObjectDisposedException is caught during setup.
    /// </summary>
    private bool _isDisposed;

    #endregion Fields

    #region Properties

    [Microsoft.AspNetCore.Components.Inject]
    private CommonJS CommonJs { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    private Microsoft.JSInterop.IJSRuntime JsRuntime { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    private Microsoft.Extensions.Localization.IStringLocalizer<Filters> Localizer { get; set; }

    #endregion Properties

    #region Parameters

    [Microsoft.AspNetCore.Components.Parameter]
    public string SubmitTitle { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.RenderFragment ChildContent { get; set; }

    /// <summary>
    /// Triggered when the 'Submit' button is clicked.
    /// </summary>
    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback OnSubmit { get; set; }

    [Microsoft.AspNetCore.Components.Parameter]
    public Microsoft.AspNetCore.Components.EventCallback? OnCancel { get; set; }

    #endregion Parameters

    #region Methods

    protected override async void OnAfterRender(bool firstRender)
    {
        try
        {
            if (_isDisposed)
            {
                return;
            }

            if (firstRender)
            {
                // The element reference exists only after the first render, which is why setup
                // waits for it.
                _menuClickOutside = await CommonJs.InitMenuClickOutside(_btnMenu);

                // Disposal may have run while the setup call was pending; release the handler now.
                if (_isDisposed)
                {
                    await DisposeAsync();
                }
            }
        }
        catch (System.ObjectDisposedException)
        {
            // Marks the component disposed so later renders skip setup.
            _isDisposed = true;
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        // Set before any await so that a pending setup call observes it and releases its reference
        // itself.
        _isDisposed = true;

        if (_menuClickOutside != null)
        {
            // Calls the JS-side dispose first, then releases the reference; clearing the field
            // makes repeated calls harmless.
            await _menuClickOutside.InvokeVoidAsync("dispose");
            await _menuClickOutside.DisposeAsync();
            _menuClickOutside = null;
        }
    }

    private async System.Threading.Tasks.Task Cancel()
    {
        // OnCancel is nullable, so both an assigned value and a bound delegate are required before
        // invoking.
        if (OnCancel.HasValue && OnCancel.Value.HasDelegate)
        {
            await OnCancel.Value.InvokeAsync();
        }
    }

    private async System.Threading.Tasks.Task Submit()
    {
        if (OnSubmit.HasDelegate)
        {
            await OnSubmit.InvokeAsync();
        }
    }

    #endregion Methods
}
