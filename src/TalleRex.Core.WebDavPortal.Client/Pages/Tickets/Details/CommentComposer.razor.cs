/*
 * Renders a comment textarea whose text is bound on each input, and a primary button that passes
 * the trimmed text to OnSubmit. Submit runs from a button click or from Ctrl/Cmd+Enter in the
 * textarea. _sending blocks overlapping submits and drives the button's loading state, and the
 * text is cleared only when the parent callback finishes without throwing.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebDavPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using ButtonComponent = TalleRex.Core.WebPortal.Components.FormControls.Button.Button;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Tickets.Details;

/// <summary>
/// Textarea + Post button. Cmd/Ctrl+Enter submits.
/// </summary>
public class CommentComposer : ComponentBase
{
    private string _value = "";
    private bool _sending;

    [Parameter] public EventCallback<string> OnSubmit { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "comment-composer");

        builder.OpenElement(2, "textarea");
        builder.AddAttribute(3, "class", "textarea");
        builder.AddAttribute(4, "rows", "3");
        builder.AddAttribute(5, "placeholder", LocalizationHelper.Localize<CommentComposer>(this, "AddCommentPlaceholder", null));
        builder.AddAttribute(6, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnKeyDown));
        builder.AddAttribute(7, "value", BindConverter.FormatValue(_value));
        // Binding on oninput rather than onchange updates _value, and with it the button's
        // Disabled state, on every keystroke.
        builder.AddAttribute(8, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => _value = value, _value));
        // Marks the binder as the updater of value, so a re-render does not overwrite text the
        // user is typing.
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "comment-composer-actions");

        builder.OpenElement(11, "span");
        builder.AddAttribute(12, "class", "comment-composer-hint");
        builder.AddContent(13, LocalizationHelper.Localize<CommentComposer>(this, "CtrlEnterToSend", null));
        builder.CloseElement();

        builder.OpenComponent<ButtonComponent>(14);
        builder.AddComponentParameter(15, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(16, "IsLoading", _sending);
        // Whitespace-only text disables the button, matching the guard in Submit.
        builder.AddComponentParameter(17, "Disabled", string.IsNullOrWhiteSpace(_value));
        builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, Submit));
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(content =>
            content.AddContent(20, LocalizationHelper.Localize<CommentComposer>(this, "PostComment", null))));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private async Task Submit()
    {
        // The guard is repeated here because the keyboard shortcut bypasses the button's Disabled
        // state.
        if (string.IsNullOrWhiteSpace(_value) || _sending) return;
        _sending = true;
        var success = false;
        try
        {
            // An exception from the parent is swallowed below; success stays false, so the text is
            // kept for another try.
            await OnSubmit.InvokeAsync(_value.Trim());
            success = true;
        }
        catch { }
        finally
        {
            if (success) _value = "";
            _sending = false;
        }
    }

    private async Task OnKeyDown(KeyboardEventArgs e)
    {
        // Plain Enter is not handled here; submitting needs Meta (Cmd) or Ctrl held with Enter.
        if (e.Key == "Enter" && (e.MetaKey || e.CtrlKey))
            await Submit();
    }
}
