using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;

namespace TalleRex.Core.WebPortal.Components.FormControls;

/// <summary>
/// Edits an HTML value as source text. What the user types goes through the sanitizer before it is
/// reported (IsSanitized tells that something was removed). The insert-image button opens a dialog
/// holding ChildContent; its OK asks OkClicked for the markup to append.
/// </summary>
public class HtmlEditor : ComponentBase
{
    private ModalDialog _insertImageDialog = null!;
    private readonly IHtmlSanitizer _defaultSanitizer = new DefaultHtmlSanitizer();

    [Parameter]
    public string? Value { get; set; }

    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }

    [Parameter]
    public string? MinHeight { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public IHtmlSanitizer? HtmlSanitizer { get; set; }

    /// <summary>
    /// Called when the insert-image dialog is confirmed; returns the markup to append to the value.
    /// </summary>
    [Parameter]
    public Func<Task<string>>? OkClicked { get; set; }

    [Parameter]
    public EventCallback InsertImageOpenDialog { get; set; }

    /// <summary>
    /// The fields of the insert-image dialog; without them the editor shows no insert-image button.
    /// </summary>
    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    /// <summary>
    /// True once the sanitizer removed something from what the user entered.
    /// </summary>
    public bool IsSanitized { get; private set; }

    public void ResetIsSanitized()
    {
        IsSanitized = false;
    }

    private async Task SetValue(string? html)
    {
        var sanitizer = HtmlSanitizer ?? _defaultSanitizer;
        if (sanitizer.TrySanitize(html, out var cleaned))
        {
            IsSanitized = true;
        }

        Value = cleaned ?? string.Empty;
        await ValueChanged.InvokeAsync(Value);
    }

    private async Task OpenInsertImage()
    {
        await InsertImageOpenDialog.InvokeAsync();
        await _insertImageDialog.OpenDialog();
    }

    private async Task InsertImage()
    {
        if (OkClicked == null)
            return;

        var markup = await OkClicked();
        if (!string.IsNullOrEmpty(markup))
        {
            await SetValue((Value ?? string.Empty) + markup);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "html-editor");

        if (ChildContent != null && !Disabled)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "html-editor__toolbar");
            builder.OpenElement(4, "button");
            builder.AddAttribute(5, "type", "button");
            builder.AddAttribute(6, "class", "btn btn-default btn-sm");
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create(this, OpenInsertImage));
            builder.OpenElement(8, "i");
            builder.AddAttribute(9, "class", "fas fa-image");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(10, "textarea");
        builder.AddAttribute(11, "class", "form-control html-editor__source");
        if (!string.IsNullOrEmpty(MinHeight))
        {
            builder.AddAttribute(12, "style", "min-height: " + MinHeight);
        }
        builder.AddAttribute(13, "disabled", Disabled);
        builder.AddAttribute(14, "value", Value);
        builder.AddAttribute(15, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetValue(e.Value?.ToString())));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        if (ChildContent != null)
        {
            builder.OpenComponent<ModalDialog>(16);
            builder.AddComponentParameter(17, "OnOkButtonClick", EventCallback.Factory.Create(this, InsertImage));
            builder.AddComponentParameter(18, "ChildContent", ChildContent);
            builder.AddComponentReferenceCapture(19, dialog => _insertImageDialog = (ModalDialog)dialog);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}
