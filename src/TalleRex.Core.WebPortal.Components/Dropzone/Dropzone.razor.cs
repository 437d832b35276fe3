/*
 * Wraps a JavaScript drop-zone uploader. The CSS is imported on initialization. After the first
 * render the script is imported and initDropzone is called with an id derived from the hash code,
 * the upload and delete URLs, localized texts, accepted file types, and a .NET reference through
 * which JS reports success, busy changes and errors. Disposal marks the component disposed, calls
 * disposeDropzone only if initialization completed, and releases the .NET reference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.Resources;

namespace TalleRex.Core.WebPortal.Components.Dropzone;

[InnerJsVersion("1.1.1")]
public partial class Dropzone : ComponentBase, IAsyncDisposable, IDisposable
{
    [Inject] private IStringLocalizer<Dropzone> loc { get; set; }
    [Inject] private IInnerJS<Dropzone> js { get; set; }
    [Inject] private CommonJS CommonJs { get; set; }
    [Parameter] public string Class { get; set; }
    [Parameter, EditorRequired] public string UploadUrl { get; set; }
    [Parameter] public string DeleteUrl { get; set; }
    [Parameter] public EventCallback<string> OnSuccess { get; set; }
    [Parameter] public EventCallback<bool> OnBusyChanged { get; set; }
    [Parameter] public EventCallback<string> OnError { get; set; }
    [Parameter] public string AcceptedFiles { get; set; }
    [Parameter] public string ResponseIdUrlParameter { get; set; }
    
    private DotNetObjectReference<Dropzone> _dotNetObjRef;
    private bool _disposed;
    private bool _initialized;
    
    protected override async Task OnInitializedAsync()
    {
        if (_disposed)
        {
            return;
        }

        await base.OnInitializedAsync();
        await CommonJs.ImportCss("./_content/TalleRex.Core.WebPortal.Components/css/dropzone/dropzone.css");
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!_disposed & firstRender)
        {
            await CommonJs.ImportJs("./_content/TalleRex.Core.WebPortal.Components/js/dropzone/dropzone.js",  "Dropzone");
            // Reading DotNetObjRef here creates the .NET reference on first use.
            await js.InnerInvokeVoidAsync("initDropzone", GetId(), UploadUrl, DeleteUrl, loc["DefaultMessage"].Value, 
                AcceptedFiles, DotNetObjRef, loc["RemoveFile"].Value, loc["CancelUpload"].Value, ResponseIdUrlParameter);
            // Set only after both JS calls return, so disposeDropzone is not called for a dropzone
            // whose setup failed or was still pending.
            _initialized = true;
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    async ValueTask IAsyncDisposable.DisposeAsync()
    {
        _disposed = true;
        if (_initialized)
        {
            await js.InnerInvokeVoidAsync("disposeDropzone", GetId());
        }
        _dotNetObjRef?.Dispose();
        _dotNetObjRef = null;
        await CommonJs.DisposeAsync();
        await js.DisposeAsync();
    }

    private DotNetObjectReference<Dropzone> DotNetObjRef => _dotNetObjRef ??= DotNetObjectReference.Create(this);

    /// <summary>
    /// The id comes from this instance's hash code, so initDropzone and disposeDropzone receive the
    /// same value.
    /// </summary>
    private string GetId() => $"dropzone-{GetHashCode()}";
    [JSInvokable]
    public async Task JsOnSuccess(string arg)
    {
        // This callback has no _disposed check, unlike the busy and error callbacks, so success is
        // forwarded whenever JS calls it.
        await OnSuccess.InvokeAsync(arg);
    }

    [JSInvokable]
    public Task JsOnBusyChanged(bool busy)
    {
        if (!_disposed)
        {
            return OnBusyChanged.InvokeAsync(busy);
        }
        return Task.CompletedTask;
    }

    [JSInvokable]
    public Task JsOnError(string message)
    {
        if (!_disposed)
        {
            return OnError.InvokeAsync(message);
        }
        return Task.CompletedTask;
    }

    void IDisposable.Dispose()
    {
        // The synchronous path only sets the flag and releases the .NET reference; the JS teardown
        // and module disposal happen in DisposeAsync.
        _disposed = true;
        _dotNetObjRef?.Dispose();
        _dotNetObjRef = null;
    }
}
