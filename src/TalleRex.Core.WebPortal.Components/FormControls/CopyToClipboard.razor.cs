/*
 * Renders a clickable span holding an icon. A click copies TextToCopy through JsHelper, shows a
 * localized toast, and then switches the icon to a check mark for CopiedFeedbackMs milliseconds
 * before switching it back. The CancellationTokenSource in _copiedCts is shared by
 * ShowCopiedFeedback and Dispose, so repeated clicks restart the feedback timer and disposal stops
 * it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Components.FormControls;

public class CopyToClipboard : ComponentBase, IDisposable
{

    #region Properties

    [Parameter]
    public string? IconClass { get; set; }

    [Parameter]
    public string TextToCopy { get; set; } = string.Empty;

    [Parameter]
    public string Title { get; set; } = string.Empty;

    [Parameter]
    public string Class { get; set; } = string.Empty;

    [Parameter]
    public int CopiedFeedbackMs { get; set; } = 1500;

    /// <summary>
    /// An empty or null Class falls back to the default "input-trailing-icon" styling.
    /// </summary>
    private string CssClass => string.IsNullOrEmpty(Class) ? "input-trailing-icon" : Class;

    /// <summary>
    /// While _copied is true the check icon replaces any caller IconClass. Otherwise an empty or
    /// null IconClass falls back to the copy icon.
    /// </summary>
    private string CurrentIconClass => _copied
        ? "brilalin-check text-success"
        : string.IsNullOrEmpty(IconClass) ? "brilalin-copy" : IconClass;

    [Inject]
    private IStringLocalizer<CopyToClipboard> L { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    private bool _copied;
    private CancellationTokenSource? _copiedCts;

    #endregion

    #region Methods

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        // When not copied the null concatenates as an empty string, leaving only a trailing space
        // after CssClass.
        builder.AddAttribute(1, "class", CssClass + " " + (_copied ? "copy-to-clipboard-copied" : null));
        builder.AddAttribute(2, "title", Title);
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
        builder.OpenElement(5, "i");
        builder.AddAttribute(6, "class", CurrentIconClass);
        builder.CloseElement();
        builder.CloseElement();
    }

    private async Task OnClick()
    {
        await JsHelper.CopyToClipboard(Js, TextToCopy);
        await JsHelper.ToastInfo(Js, L["CopiedToClipboard"]);
        await ShowCopiedFeedback();
    }

    private async Task ShowCopiedFeedback()
    {
        // Cancelling the previous token makes its pending delay throw and return without clearing
        // _copied. A second click inside the feedback window therefore extends the check mark
        // instead of letting the first timer remove it early.
        _copiedCts?.Cancel();
        _copiedCts?.Dispose();
        _copiedCts = new CancellationTokenSource();
        CancellationToken ct = _copiedCts.Token;

        _copied = true;
        StateHasChanged();

        try
        {
            await Task.Delay(CopiedFeedbackMs, ct);
        }
        catch (TaskCanceledException)
        {
            // A cancelled wait leaves _copied untouched, because the newer call or disposal now
            // owns that state.
            return;
        }

        _copied = false;
        StateHasChanged();
    }

    /// <summary>
    /// Cancelling here ends any pending delay early, so its StateHasChanged after the wait never
    /// runs.
    /// </summary>
    public void Dispose()
    {
        _copiedCts?.Cancel();
        _copiedCts?.Dispose();
    }

    #endregion

}
