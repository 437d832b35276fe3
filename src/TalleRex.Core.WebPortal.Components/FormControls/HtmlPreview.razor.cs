/*
 * Renders an empty iframe and fills it through JS with Html after passing it through a
 * DefaultHtmlSanitizer. Filling happens on first render and on every later parameter set. When
 * FitToContent is set, JS sizes the iframe to its content, and with FitHeightOnlyWhenScaled it
 * also keeps observing the content. Async disposal asks JS to stop that observer and then disposes
 * the JS wrapper.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;

namespace TalleRex.Core.WebPortal.Components.FormControls;

[InnerJsVersion("1.2.0")]
public class HtmlPreview : ComponentBase, IAsyncDisposable
{

    #region Properties

    [Parameter]
    public string? Html { get; set; }

    [Parameter]
    public string Class { get; set; } = string.Empty;

    [Parameter]
    public bool FitToContent { get; set; }

    [Parameter]
    public bool FitHeightOnlyWhenScaled { get; set; }

    [Parameter]
    public int FitMinWidth { get; set; }

    [Inject]
    private IInnerJS<HtmlPreview> Js { get; set; } = null!;

    private readonly IHtmlSanitizer _sanitizer = new DefaultHtmlSanitizer();

    #endregion

    #region Methods

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "iframe");
        builder.AddAttribute(1, "class", "cynedex-html-preview " + Class);
        // The reference is captured during rendering, so _iframeElement stays null until the first
        // render completes.
        builder.AddElementReferenceCapture(3, element => _iframeElement = element);
        builder.CloseElement();
    }

    protected override async Task OnParametersSetAsync()
    {
        // On the first parameter set the iframe is not captured yet and RenderHtml returns early.
        // The firstRender pass in OnAfterRenderAsync covers that initial content.
        await RenderHtml();
        await base.OnParametersSetAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await RenderHtml();
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    private async Task RenderHtml()
    {
        if (_iframeElement is null)
            return;

        // Html always goes through the sanitizer before reaching JS; a null Html is passed to
        // Sanitize as is.
        await Js.InnerInvokeVoidAsync("RenderHtml", _iframeElement.Value, _sanitizer.Sanitize(Html));

        if (FitToContent)
        {
            await Js.InnerInvokeVoidAsync(
                "FitToContent", _iframeElement.Value, FitHeightOnlyWhenScaled, FitMinWidth);

            // ObserveFit is started only under FitHeightOnlyWhenScaled, which matches the
            // condition under which DisposeAsync calls DisposeFit.
            if (FitHeightOnlyWhenScaled)
            {
                await Js.InnerInvokeVoidAsync(
                    "ObserveFit", _iframeElement.Value, true, FitMinWidth);
            }
        }
    }

    async ValueTask IAsyncDisposable.DisposeAsync()
    {
        // Disconnect and JS errors are ignored, so Js.DisposeAsync still runs when the browser
        // side is already gone.
        if (FitHeightOnlyWhenScaled && _iframeElement is not null)
        {
            try
            {
                await Js.InnerInvokeVoidAsync("DisposeFit", _iframeElement.Value);
            }
            catch (JSDisconnectedException)
            {
            }
            catch (JSException)
            {
            }
        }
        await Js.DisposeAsync();
    }

    #endregion

    #region Instance variables

    private ElementReference? _iframeElement;

    #endregion
}
