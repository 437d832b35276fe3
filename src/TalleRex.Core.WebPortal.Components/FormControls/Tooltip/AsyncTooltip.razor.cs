/*
 * Shows a tooltip whose content is loaded on demand. On the first render it registers JS listeners
 * with a .NET reference and a per-instance id. JS then calls TryFetchDataAsync, which runs
 * FetchData once and keeps the result for ContentTemplate.
 */
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Components.FormControls.Tooltip;

public partial class AsyncTooltip<TData> : ComponentBase, IAsyncDisposable
{
    [Parameter]
    public Func<Task<TData>>? FetchData { get; set; }

    [Parameter]
    public RenderFragment<TData>? ContentTemplate { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public TooltipPlacement Placement { get; set; }

    [Inject]
    protected IRazorInnerJS<AsyncTooltip<TData>> JS { get; set; } = null!;

    /// <summary>
    /// This unique id is passed to both addEventListeners and removeEventListeners to identify this
    /// instance.
    /// </summary>
    private string _id = Guid.NewGuid().ToString();
    private DotNetObjectReference<AsyncTooltip<TData>>? _objRef;

    private bool _isFetchingData;
    public bool IsFetchingData
    {
        get => _isFetchingData;
        set
        {
            // The component re-renders only on an actual change, so the markup can show a loading
            // state while FetchData runs.
            if (_isFetchingData == value)
                return;

            _isFetchingData = value;
            StateHasChanged();
        }
    }

    private TData? _data = default;

    protected override void OnInitialized()
    {
        _objRef = DotNetObjectReference.Create(this);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender)
            return;

        await JS.InnerInvokeVoidAsync("addEventListeners", _objRef, _id);
    }

    [JSInvokable]
    public async Task TryFetchDataAsync()
    {
        if (FetchData is null)
            return;

        if (IsFetchingData)
            return;

        // A fetch happens at most once per instance, but a null result leaves _data null, so the
        // next call fetches again.
        if (_data is not null)
            return;

        IsFetchingData = true;
        // IsFetchingData is reset even if FetchData throws, so later calls can fetch again.
        try
        {
            _data = await FetchData();
        }
        finally
        {
            IsFetchingData = false;
        }
    }

    // --- Disposal ---

    public async ValueTask DisposeAsync()
    {
        // Any failure removing listeners is ignored so the reference and module are still
        // disposed.
        try
        {
            await JS.InnerInvokeVoidAsync("removeEventListeners", _id);
        }
        catch { }
        _objRef.Dispose();
        await JS.DisposeAsync();
    }
}
