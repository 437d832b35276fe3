/*
 * Edits a code of DigitsCount digits rendered as one single-character text input per digit. Their
 * key, input, paste and keyup handlers call methods on a JS object stored at window[JsKey].
 * OnInitializedAsync creates that object through "init" with a DotNetObjectReference, and JS
 * reports the combined text back through OnChangeJsCallback. That callback sets CurrentValue and
 * raises OnCompleted once per complete all-digit code. DisposeAsync asks JS to drop the object,
 * releases the reference and disposes both JS wrappers, while _disposed stops repeated or late
 * cleanup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Components.FormControls;

[InnerJsVersion("8")]
public class MfaEditor : InputComponentBase<string>, IAsyncDisposable, IDisposable
{
    #region Properties

    [Parameter]
    public int DigitsCount { get; set; } = 6;

    [Parameter]
    public bool Autofocus { get; set; } = true;

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public EventCallback OnCompleted { get; set; }

    private string Id => $"mfaEditor{GetHashCode()}";

    private string JsKey => Id + "_obj";

    [Inject]
    private CommonJS CommonJs { get; set; } = null!;

    [Inject]
    private IInnerJS<MfaEditor> Js { get; set; } = null!;

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        for (int index = 0; index < DigitsCount; index++)
        {
            // Finishes each inline handler call. For index 2, Id "mfaEditor42" and 6 digits it is
            // "2, 'mfaEditor42', 6);", closing the call opened by each attribute below.
            string args = index + ", '" + Id + "', " + DigitsCount + ");";

            builder.OpenElement(0, "input");
            // Boxes get the ids Id_0 through Id_(DigitsCount-1), which Focus relies on to find
            // them.
            builder.AddAttribute(1, "id", Id + "_" + index);
            builder.AddAttribute(2, "type", "text");
            builder.AddAttribute(3, "pattern", "[0-9]*");
            builder.AddAttribute(4, "class", "mr-2");
            builder.AddAttribute(5, "maxlength", "1");
            builder.AddAttribute(6, "style", "width: 30px; height: 40px; padding-left: 10px");
            builder.AddAttribute(7, "onkeydown", "window['" + JsKey + "'].OnMfaEditorKeyDown(event, " + args);
            builder.AddAttribute(8, "oninput", "window['" + JsKey + "'].OnMfaEditorInput(event, " + args);
            builder.AddAttribute(9, "onpaste", "window['" + JsKey + "'].OnMfaEditorPaste(event, " + args);
            // Each box shows the character at its own position. For Value "12" with 6 digits, only
            // the first two boxes are filled.
            builder.AddAttribute(10, "value", Value?.Length > index ? Value[index] : "");
            builder.AddAttribute(11, "onkeyup", "window['" + JsKey + "'].OnMfaChange('" + Id + "', " + DigitsCount + ");");
            // Only the first box can receive autofocus.
            builder.AddAttribute(12, "autofocus", Autofocus && index == 0);
            builder.AddAttribute(13, "disabled", Disabled);
            builder.CloseElement();
        }
    }

    #endregion

    #region Lifecycle

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // If disposal happened while base initialization was awaited, no reference or JS object is
        // created.
        if (_disposed) return;

        // ??= reuses an existing reference instead of leaking a second one.
        _dotNetObjRef ??= DotNetObjectReference.Create(this);
        await Js.InnerInvokeVoidAsync("init", JsKey, _dotNetObjRef);
    }

    public async Task Focus()
    {
        // Focuses the first empty box and clamps a full code to the last box. For Value "123456"
        // with 6 digits the index 6 becomes 5.
        int index = Value?.Length ?? 0;
        if (index >= DigitsCount) index = DigitsCount - 1;

        await CommonJs.Focus(Id + "_" + index);
    }

    /// <summary>
    /// Releases only the .NET reference and makes no JS call. Because it sets _disposed, a later
    /// DisposeAsync returns at once without calling JS "dispose".
    /// </summary>
    public void Dispose()
    {
        if (_disposed) return;
        _disposed = true;

        _dotNetObjRef?.Dispose();
        _dotNetObjRef = null;
    }

    public async ValueTask DisposeAsync()
    {
        if (_disposed) return;

        // A disconnected circuit or a cancelled call is ignored, so the rest of the cleanup still
        // runs.
        try
        {
            await Js.InnerInvokeVoidAsync("dispose", JsKey);
        }
        catch (JSDisconnectedException)
        {
        }
        catch (TaskCanceledException)
        {
        }

        // Runs after JS has dropped its object, so the reference is released only once JS no
        // longer holds it.
        Dispose();

        try
        {
            await Js.DisposeAsync();
            await CommonJs.DisposeAsync();
        }
        catch (JSDisconnectedException)
        {
        }
        catch (TaskCanceledException)
        {
        }
    }

    #endregion

    #region Instance variables

    private DotNetObjectReference<MfaEditor>? _dotNetObjRef;
    private bool _disposed;

    #endregion

    #region JsInvokable

    [JSInvokable]
    public async Task OnChangeJsCallback(string? val)
    {
        // Set before the shape check, so partial or invalid input still updates the bound value.
        CurrentValue = val;

        // MFA codes are always exactly DigitsCount digits. Anything else (a partial code,
        // whitespace, a '-' from a pasted TOTP, a stray letter) resets the latch so that
        // OnCompleted fires only once per run of exactly DigitsCount digits.

        if (val is null || val.Length != DigitsCount || !val.All(char.IsDigit))
        {
            _completedValue = null;
            return;
        }

        if (!OnCompleted.HasDelegate || val == _completedValue) return;

        _completedValue = val;
        await OnCompleted.InvokeAsync();
    }

    /// <summary>
    /// The last code for which OnCompleted fired; reset to null by any incomplete or non-digit
    /// value.
    /// </summary>
    private string? _completedValue;

    #endregion
}
