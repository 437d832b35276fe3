/*
 * Renders a tooltip around ChildContent whose text comes from Title or Titles. On the first render
 * it registers JS listeners under a per-instance id, and it removes them on disposal.
 */
namespace TalleRex.Core.WebPortal.Components.FormControls.Tooltip;

public partial class Tooltip : ComponentBase, IAsyncDisposable
{
    [Inject]
    private IInnerJS<Tooltip> Js { get; set; } = null!;

    [Parameter]
    public string? Title { get; set; }

    [Parameter]
    public string[]? Titles { get; set; }

    [Parameter]
    public bool IsHtml { get; set; } = false;

    [Parameter]
    public RenderFragment ChildContent { get; set; } = null!;

    [Parameter]
    public string? BubbleStyle { get; set; }

    [Parameter]
    public TooltipPlacement Placement { get; set; }

    [Parameter]
    public string? ContainerStyle { get; set; }

    [Parameter]
    public bool Hoverable { get; set; }

    /// <summary>
    /// The N format gives 32 hex digits with no dashes, so each instance gets a distinct
    /// single-token id.
    /// </summary>
    private readonly string _id = $"cynedexTooltip{Guid.NewGuid():N}";
    private string? _displayTitle;

    protected override void OnParametersSet()
    {
        // A non-null Titles always wins over Title: ["A","B"] shows "A; B", and an empty array
        // shows an empty string even when Title is set.
        _displayTitle = Titles is not null
            ? string.Join("; ", Titles)
            : Title;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
            await Js.InnerInvokeVoidAsync("addEventListeners", _id, Hoverable);
    }

    async ValueTask IAsyncDisposable.DisposeAsync()
    {
        try
        {
            // Failures here are ignored so the JS module is still disposed.
            await Js.InnerInvokeVoidAsync("removeEventListeners", _id);
        }
        catch { }
        await Js.DisposeAsync();
    }
}
