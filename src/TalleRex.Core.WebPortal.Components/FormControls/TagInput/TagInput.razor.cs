/*
 * Edits a list of tag strings through a text box whose key handling lives in JS. JS calls
 * OnJsKeyCommit to turn the typed text into a tag and OnJsKeyBackspace to drop the last tag, while
 * HandleInput keeps the typed text in _inputValue. Each change is reported through ValuesChanged,
 * and the parent passes the list back in through Values.
 */
namespace TalleRex.Core.WebPortal.Components.FormControls.TagInput;

public partial class TagInput : ComponentBase, IAsyncDisposable
{
    [Inject]
    private IInnerJS<TagInput> Js { get; set; } = null!;

    [Parameter]
    public IReadOnlyList<string> Values { get; set; } = Array.Empty<string>();

    [Parameter]
    public EventCallback<IReadOnlyList<string>> ValuesChanged { get; set; }

    [Parameter]
    public string Placeholder { get; set; } = "Type an IP / CIDR and press Enter…";

    [Parameter]
    public bool Disabled { get; set; }

    // --- State ---
    private List<string> _tags = new List<string>();
    private string _inputValue = "";
    private ElementReference _inputRef;
    private DotNetObjectReference<TagInput>? _dotNetRef;
    private bool _jsInitialized;

    // --- Lifecycle ---

    protected override void OnParametersSet()
    {
        // Every parameter set replaces the local list with a copy of Values, so tags the parent
        // does not pass back are lost on its next render.
        _tags = Values?.ToList() ?? new List<string>();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // JS is wired up only if the component is enabled on its first render; _jsInitialized lets
        // DisposeAsync skip the JS dispose call otherwise.
        if (firstRender && !Disabled)
        {
            _jsInitialized = true;
            _dotNetRef = DotNetObjectReference.Create(this);
            await Js.InnerInvokeVoidAsync("initialize", _inputRef, _dotNetRef);
        }
    }

    // --- Input handling ---

    private void HandleInput(ChangeEventArgs e)
    {
        _inputValue = e.Value?.ToString() ?? "";
    }

    [JSInvokable]
    public async Task OnJsKeyCommit()
    {
        var trimmed = _inputValue.Trim().TrimEnd(',');
        if (!string.IsNullOrWhiteSpace(trimmed)
            && !_tags.Contains(trimmed, StringComparer.OrdinalIgnoreCase))
        {
            _tags.Add(trimmed);
            await ValuesChanged.InvokeAsync(_tags.AsReadOnly());
        }

        _inputValue = "";
        StateHasChanged();
    }

    [JSInvokable]
    public async Task OnJsKeyBackspace()
    {
        // Backspace removes the last tag only when the box is already empty, so ordinary character
        // deletion is left to the browser.
        if (string.IsNullOrEmpty(_inputValue) && _tags.Count > 0)
        {
            _tags.RemoveAt(_tags.Count - 1);
            await ValuesChanged.InvokeAsync(_tags.AsReadOnly());
            StateHasChanged();
        }
    }

    private async Task RemoveTag(string tag)
    {
        _tags.Remove(tag);
        await ValuesChanged.InvokeAsync(_tags.AsReadOnly());
    }

    // --- Disposal ---

    public async ValueTask DisposeAsync()
    {
        // A lost circuit or a disposed JS runtime makes this call throw; those two cases are
        // swallowed so the .NET reference and module are still released.
        try
        {
            if (_jsInitialized)
            {
                await Js.InnerInvokeVoidAsync("dispose", _inputRef);
            }
        }
        catch (JSDisconnectedException) { }
        catch (ObjectDisposedException) { }

        _dotNetRef?.Dispose();
        await Js.DisposeAsync();
    }
}
