/*
 * Renders an empty container and, after the first render, fetches the site key, initializes the
 * reCAPTCHA widget through JS interop with a .NET object reference, and then loads the script in
 * the current UI language. The JS side reports success and expiry through the two JSInvokable
 * methods, which write Value and raise ValueChanged, and clearing Value resets the widget.
 * _disposed stops interop calls after teardown.
 */
namespace TalleRex.Core.WebDavPortal.Client.Pages.Auth;

using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebPortal.Components;

public class Recaptcha : ComponentBase, IAsyncDisposable, IDisposable
{
    [Inject] private IAuthController Auth { get; set; } = null!;
    [Inject] private NavigationManager Navigation { get; set; } = null!;
    [Inject] private IInnerJS<Recaptcha> JS { get; set; } = null!;

    private DotNetObjectReference<Recaptcha>? _dotNetObjRef;

    /// <summary>
    /// Created lazily once and reused, so initialization and later callbacks share one reference
    /// until Dispose releases it.
    /// </summary>
    private DotNetObjectReference<Recaptcha> DotNetObjRef =>
        _dotNetObjRef ??= DotNetObjectReference.Create(this);

    private string? _value;
    private bool _disposed;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<div id=\"recaptchaContainer\"></div>");
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!_disposed & firstRender)
        {
            string recaptchaPublicKey = await Auth.GetRecaptchaPublicKey();
            // The component may be disposed while the key request is pending, so this stops before
            // any JS call.
            if (_disposed) return;
            await JS.InnerInvokeVoidAsync("recaptchaInit", DotNetObjRef,
                "recaptchaContainer", recaptchaPublicKey);

            string? currentLanguage = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            // Follows the page scheme: only an http: page loads the script over http, and every
            // other scheme uses https.
            string prefixUrl = Navigation.Uri.StartsWith("http:") ? "http://" : "https://";
            await JS.InnerInvokeVoidAsync("loadScript",
                prefixUrl + "www.google.com/recaptcha/api.js?hl=" + currentLanguage +
                "&render=explicit&onload=recaptchaOnloadCallback", true, true);
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    protected override void OnInitialized()
    {
        // Parameters are already applied when this runs, so a Value passed in by the parent is
        // cleared here and ValueChanged fires with null; with no incoming value the setter returns
        // early.
        Value = null;

        base.OnInitialized();
    }

    [Parameter]
    public string? Value
    {
        get => _value;
        set
        {
            // Equal values return early, which stops a ValueChanged loop when the parent echoes
            // the value back through binding.
            if (_value == value) return;
            _value = value;
            ValueChanged.InvokeAsync(value);

            // An empty value, whether from expiry or from the parent clearing it, resets the
            // widget once the JS side is ready.
            if (!_disposed && string.IsNullOrEmpty(value) && JS.IsInitialized)
            {
                JS.InnerInvokeVoidAsync("recaptchaReset");
            }
        }
    }

    [Parameter] public EventCallback<string?> ValueChanged { get; set; }


    [JSInvokable(nameof(CallbackOnSuccess))]
    public async Task CallbackOnSuccess(string response)
    {
        Value = response;
        await Task.CompletedTask;
    }

    [JSInvokable(nameof(CallbackOnExpired))]
    public async Task CallbackOnExpired()
    {
        Value = null;
        await Task.CompletedTask;
    }

    public async ValueTask DisposeAsync()
    {
        _disposed = true;
        // Releases the object reference before the JS handle is disposed.
        Dispose();

        await JS.DisposeAsync();
    }

    public void Dispose()
    {
        _disposed = true;

        _dotNetObjRef?.Dispose();
        _dotNetObjRef = null;
    }
}
