/*
 * Renders a password field whose text can be a server-supplied mask rather than the secret, with
 * buttons to reveal, copy and generate a value. Show and Copy compare Value with the mask, which
 * is fetched lazily once per instance. Only when the two match do they ask the parent through
 * GetValueAsync for the real text. A reveal starts a background timer that re-masks the field
 * after the display time and, for read-only fields, puts the masked value back. Generation reads
 * per-user length options through a short-lived memory cache and passes the chosen length to
 * PasswordGenerator, while handlers recheck the disposed flag after their awaits so late work does
 * not touch a torn-down component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Shared.Helpers;
using ErrorHelper = TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper;
using JsHelper = TalleRex.Core.WebPortal.Components.Helpers.JsHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;

public class DocPasswordInput : EditorComponentBase, IDisposable
{
    [Inject] private IJSRuntime js { get; set; } = null!;
    [Inject] private IMemoryCache memoryCache { get; set; } = null!;
    [Inject] private PasswordGenerator PasswordGenerator { get; set; } = null!;
    [Inject] private IDocController docController { get; set; } = null!;

    [Parameter] public string Value { get; set; } = "";
    [Parameter, EditorRequired] public bool IsEditable { get; set; }
    [Parameter, EditorRequired] public int? UserId { get; set; }
    [Parameter] public bool AllowGenerate { get; set; } = true;
    [Parameter] public bool AllowReveal { get; set; } = true;
    [Parameter] public EventCallback<string> ValueChanged { get; set; }
    [Parameter] public Func<PasswordRequestTypeUi, Task<string>>? GetValueAsync { get; set; }
    

    
    private Lazy<Task<string>> _maskedValue;
   
    /// <summary>
    /// Reveal duration in milliseconds, where 10000 gives ten seconds; SetDisplayMilliseconds
    /// changes it for later reveals.
    /// </summary>
    private int _displayMilliseconds = 10000;

    /// <summary>
    /// Non-null only while a reveal timer is pending, and its presence makes the eye button act as
    /// an immediate hide instead of a new reveal. HideValueAsync and Dispose are where it is
    /// cleared and disposed.
    /// </summary>
    private CancellationTokenSource? _showCancellationToken;
    private bool _isGenerating = false;
    /// <summary>
    /// Set after a generation so the next focus reveals the new password once.
    /// </summary>
    private bool _isGenerated = false;
    private bool _isShown = false;
    private bool _isDisposed = false;
    /// <summary>
    /// Drives the check icon; it is cleared on every value change and set only when non-blank text
    /// was copied.
    /// </summary>
    private bool _copied = false;
    private bool _isLoadingLengths = false;
    /// <summary>
    /// Stays 0 until options load, which GeneratePassword treats as no length preference.
    /// </summary>
    private int _selectedLength;
    private DropdownSelectorItem<int>[] _lengthOptions = Array.Empty<DropdownSelectorItem<int>>();

    public DocPasswordInput()
    {
        // Built in the constructor, where injected properties are not yet set. The lambda reads
        // docController only on first access of Value, by which time injection has run. The mask
        // is then fetched once per component instance, again only after a failure, and shared by
        // Copy and Show.
        this._maskedValue = new Lazy<Task<string>>(() => docController.GetPasswordMask());
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals, unique across both conditional blocks, so the
        // renderer can match the same elements between renders; computed or reused numbers would
        // make it mismatch them.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "doc-password-input");

        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", "input-group");

        builder.OpenElement(4, "input");
        builder.AddAttribute(5, "type", "text");
        // Masking is only visual, through this CSS class, so the real text stays in the value
        // attribute whenever Value holds it.
        builder.AddAttribute(6, "class", "form-control " + (this._isShown ? "" : "doc-password-masked"));
        builder.AddAttribute(7, "value", this.Value);
        builder.AddAttribute(8, "readonly", !this.IsEditable);
        builder.AddAttribute(9, "autocomplete", "off");
        builder.AddAttribute(10, "spellcheck", "false");
        builder.AddAttribute(11, "autocorrect", "off");
        builder.AddAttribute(12, "autocapitalize", "off");
        // These data attributes, together with autocomplete off, are read by password-manager
        // extensions as a request not to fill or save this field.
        builder.AddAttribute(13, "data-1p-ignore", "true");
        builder.AddAttribute(14, "data-lpignore", "true");
        builder.AddAttribute(15, "data-bwignore", "true");
        // onchange fires when an edit is committed rather than on every keystroke, so ValueChanged
        // is raised once per edit.
        builder.AddAttribute(16, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, this.HandleChange));
        builder.AddAttribute(17, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, this.OnFocus));
        builder.AddAttribute(18, "onfocusout", EventCallback.Factory.Create<FocusEventArgs>(this, this.OnFocusOut));
        builder.CloseElement();

        if (this.AllowReveal)
        {
            var showTitle = this.Localize(this._isShown ? "Hide" : "Show");

            builder.OpenElement(19, "button");
            builder.AddAttribute(20, "type", "button");
            builder.AddAttribute(21, "class", "input-group-append input-icon doc-pwd-eye");
            builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, this.OnShowClick));
            builder.AddAttribute(23, "title", showTitle);
            builder.AddAttribute(24, "aria-label", showTitle);
            builder.AddAttribute(25, "aria-pressed", this._isShown ? "true" : "false");
            builder.OpenElement(26, "span");
            builder.AddAttribute(27, "class", "input-group-text bg-transparent border-left-0");
            builder.OpenElement(28, "i");
            builder.AddAttribute(29, "class", this._isShown ? "brilalin-eye-closed" : "brilalin-eye");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            var copyTitle = this.Localize("Copy");

            builder.OpenElement(30, "button");
            builder.AddAttribute(31, "type", "button");
            builder.AddAttribute(32, "class", "input-group-append input-icon doc-pwd-copy");
            builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, this.OnCopyClick));
            builder.AddAttribute(34, "title", copyTitle);
            builder.AddAttribute(35, "aria-label", copyTitle);
            builder.OpenElement(36, "span");
            builder.AddAttribute(37, "class", "input-group-text bg-transparent border-left-0");
            builder.OpenElement(38, "i");
            builder.AddAttribute(39, "class", this._copied ? "brilalin-check text-success" : "brilalin-copy");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();

        // The generator appears only when the field is editable, because a generated value is
        // written back through ValueChanged.
        if (this.AllowGenerate && this.IsEditable)
        {
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "doc-password-generate");

            builder.OpenComponent<EditorWithLabel>(42);
            builder.AddComponentParameter(43, "Label", this.Localize("Length"));
            builder.AddComponentParameter(44, "Class", "doc-password-length");
            builder.AddAttribute(45, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<DropdownSelector<int>>(46);
                childBuilder.AddComponentParameter(47, "Class", "styled-as-input doc-password-length-selector");
                childBuilder.AddComponentParameter(48, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)this._lengthOptions);
                childBuilder.AddComponentParameter(49, "IsLoading", this._isLoadingLengths);
                childBuilder.AddComponentParameter(50, "HideCheckmarks", true);
                childBuilder.AddComponentParameter(51, "SelectedValue", this._selectedLength);
                // The selection is kept locally and read only when the Generate button is clicked.
                childBuilder.AddComponentParameter(52, "SelectedValueChanged",
                    EventCallback.Factory.Create<int>(this, value => this._selectedLength = value));
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<Button>(53);
            builder.AddComponentParameter(54, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(55, "Class", "doc-access-manage-btn");
            builder.AddComponentParameter(56, "IsLoading", this._isGenerating);
            builder.AddComponentParameter(57, "OnClick", EventCallback.Factory.Create(this, this.GeneratePassword));
            builder.AddAttribute(58, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(59, this.Localize("GeneratePassword"));
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // Uses the same condition as the generator block in BuildRenderTree, so lengths are
        // requested only when the dropdown will exist.
        var canGenerate = AllowGenerate && IsEditable;
        // Set before the first await so the render that happens while initialization is pending
        // already shows the dropdown as loading.
        this._isLoadingLengths = canGenerate;

        // The mask is awaited before the options load. A failing mask request is reported and
        // option loading still runs.
        await this.GetMaskedValueAsync();
        if (canGenerate) await LoadLengthOptions();

        await base.OnInitializedAsync();
    }

    private async Task<string?> GetMaskedValueAsync()
    {
        // The current Lazy is captured so that, on failure, it is replaced only if no concurrent
        // caller has already swapped in a fresh one.
        var maskedValue = this._maskedValue;
        try
        {
            return await maskedValue.Value;
        }
        catch (Exception ex)
        {
            // A failed request is dropped so that the next call asks for the mask again.
            if (this._maskedValue == maskedValue)
                this._maskedValue = new Lazy<Task<string>>(() => docController.GetPasswordMask());
            await ErrorHelper.ToastError(this.js, ex);
            // Callers treat null as already reported and stop.
            return null;
        }
    }

    private async Task HandleChange(ChangeEventArgs args)
    {
        // A non-string payload becomes null here; OnValueChanged stores an empty string but passes
        // the null on to ValueChanged.
        await OnValueChanged(args.Value as string);
    }

    private async Task OnValueChanged(string? value)
    {
        this._copied = false;

        this.Value = value ?? string.Empty;
        await this.ValueChanged.InvokeAsync(value);

        // Tells the base editor that the field changed, so validation sees the new value.
        base.NotifyFieldChanged();
    }

    private async Task OnCopyClick()
    {
        if (this._isDisposed)
            return;

        // Without the mask there is no way to tell whether Value is the secret, so copying stops.
        var maskedValue = await this.GetMaskedValueAsync();
        if (maskedValue is null)
            return;
        if (this._isDisposed)
            return;

        // If value differs from the mask, copy it directly; otherwise request the real value
        var valueToCopy = this.Value;

        // A value that differs from the mask is already the real text, such as one the user typed
        // or generated.
        if (this.Value != maskedValue)
        {
            valueToCopy = this.Value;
        }
        else if (this.GetValueAsync != null)
        {
            try
            {
                // Value equals the mask here, so the parent supplies the secret for the clipboard
                // only and Value is left unchanged. If GetValueAsync is null, the mask itself is
                // copied.
                valueToCopy = await this.GetValueAsync(PasswordRequestTypeUi.Copy);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(js, ex);
                return;
            }
        }

        if (this._isDisposed)
            return;

        // A null result from GetValueAsync is copied as an empty string, which also leaves _copied
        // false below.
        await JsHelper.CopyToClipboard(this.js, valueToCopy ?? string.Empty, false);

        if (!this._isDisposed)
        {
            this._copied = !string.IsNullOrWhiteSpace(valueToCopy);
            await JsHelper.ToastSuccess(this.js, this.Localize("CopiedMessage"));
        }
    }

    private async Task HideValueAsync(string previousValue, CancellationTokenSource cancellationTokenSource)
    {
        try
        {
            // Cancellation, from a second eye click or from Dispose, ends the wait early and falls
            // through to the checks below.
            await Task.Delay(this._displayMilliseconds, cancellationTokenSource.Token);
        }
        catch (OperationCanceledException)
        {
            // Ignore cancellation
        }

        if (this._isDisposed)
            return;

        if (this._showCancellationToken != cancellationTokenSource)
        {
            // Another show request has already started
            return;
        }

        this._isShown = false;

        // Also change value, if the password is not editable
        // to prevent user from copying it
        if (!this.IsEditable)
            this.Value = previousValue;

        // Clearing the field lets the next eye click start a new reveal, and the source is
        // disposed here because this call is its last user.
        this._showCancellationToken = null;
        cancellationTokenSource.Dispose();

        // Runs outside an event handler, so the re-render is requested explicitly and marshalled
        // through InvokeAsync.
        await InvokeAsync(StateHasChanged);
    }

    public void SetDisplayMilliseconds(int value)
    {
        // A running timer has already read the old value, so the change applies from the next
        // reveal.
        this._displayMilliseconds = value;
    }

    private async Task OnShowClick()
    {
        if (this._isDisposed)
            return;

        // If showing process is already started, cancel it
        if (this._showCancellationToken != null)
        {
            // Cancelling wakes HideValueAsync, which performs the hide and clears the field; this
            // click does nothing else.
            this._showCancellationToken.Cancel();
            return;
        }

        // Captured before any fetch, so when Value is the mask, the mask is what HideValueAsync
        // restores for a read-only field.
        var previousValue = this.Value;
        var maskedValue = await this.GetMaskedValueAsync();
        if (maskedValue is null)
            return;
        if (this._isDisposed)
            return;

        // If value is the mask, request the real value
        if (this.Value == maskedValue && this.GetValueAsync != null)
        {
            string? value;
            try
            {
                value = await this.GetValueAsync(PasswordRequestTypeUi.Show);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(js, ex);
                return;
            }

            if (this._isDisposed)
                return;

            // Value is replaced locally without raising ValueChanged, so the parent keeps its own
            // value.
            this.Value = value;
        }

        // Setup changes
        this._showCancellationToken = new CancellationTokenSource();
        this._isShown = true;

        // Start timer to hide value
        this.HideValueAsync(previousValue, this._showCancellationToken);
    }

    private async Task LoadLengthOptions()
    {
        try
        {
            // The cache is keyed per user, so UserId 42 gives DocPasswordGenerationOptions_42 and
            // instances for the same user share one request. The sliding expiration keeps the
            // entry while it is read at least once a minute.
            var options = await this.memoryCache.GetOrCreateAsync(
                $"DocPasswordGenerationOptions_{this.UserId}",
                async entry =>
                {
                    entry.SetSlidingExpiration(TimeSpan.FromMinutes(1));

                    return await this.docController.GetPasswordGenerationOptions(this.UserId);
                });

            // Null options leave the dropdown empty and the selected length at 0.
            if (options is null)
                return;

            // Each length becomes an item labelled with its invariant-culture digits. For example,
            // lengths 12, 16 and 24 give labels "12", "16" and "24", and a DefaultLength of 16
            // preselects the second.
            this._lengthOptions = options.Lengths
                .Select(length => new DropdownSelectorItem<int>(
                    length,
                    length.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                .ToArray();
            this._selectedLength = options.DefaultLength;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(this.js, ex);
        }
        finally
        {
            // Runs on success, null and failure alike, so the dropdown never stays in its loading
            // state.
            this._isLoadingLengths = false;
        }
    }

    private async Task GeneratePassword()
    {
        this._isGenerating = true;

        try
        {
            // A length of 0 or less, such as the initial 0 before options load, is sent as null,
            // while 16 is sent as 16.
            int? length = this._selectedLength <= 0
                ? null
                : this._selectedLength;

            var value = await this.PasswordGenerator.GeneratedPassword(
                this.UserId,
                PasswordPolicyType.Customer,
                length);

            // Goes through OnValueChanged so the copy icon resets, the parent is notified and
            // validation runs.
            await this.OnValueChanged(value);
            this._isGenerated = true;
        }
        finally
        {
            this._isGenerating = false;
        }
    }

    protected void OnFocus(FocusEventArgs args)
    {
        // Only the first focus after a generation reveals; the flag is cleared so later focuses
        // keep the field masked.
        if (this._isGenerated)
        {
            this._isGenerated = false;
            this._isShown = true;
        }
    }

    protected void OnFocusOut(FocusEventArgs args)
    {
        // Leaving the field re-masks it, even while a reveal timer is still pending.
        this._isShown = false;
    }

    public void Dispose()
    {
        // Set first so that handlers and the timer, which check it after their awaits, stop before
        // touching state or JS.
        this._isDisposed = true;

        // Cancelling wakes any pending HideValueAsync, which then returns on the disposed flag.
        this._showCancellationToken?.Cancel();
        this._showCancellationToken?.Dispose();
        this._showCancellationToken = null;
    }
}
