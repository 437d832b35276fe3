/*
 * Renders the MessageBox demo in a ShowcaseSection with two instances. The first is set visible
 * and fed a fixed three-message array, so it needs no code. The second starts with no parameters
 * and is driven from a row of four buttons. Its instance is captured into _box during rendering,
 * and each button handler calls one method on it. The capture only exists after the first render,
 * so every handler goes through a null-conditional call.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class MessageBoxShowcase : ComponentBase
{
    /// <summary>
    /// Set by the reference capture during render, so it stays null until the second MessageBox has
    /// been rendered once.
    /// </summary>
    private MessageBox? _box;

    /// <summary>
    /// Readonly and built once per showcase instance, so every render passes the same array to
    /// DefaultMessages. Only the third entry sets ExtendedMessage, which gives the collapsible
    /// details something to show.
    /// </summary>
    private readonly MessageBoxMessage[] _messages = new[]
    {
        new MessageBoxMessage { Type = MessageBoxType.Success, Message = "Operation completed successfully" },
        new MessageBoxMessage { Type = MessageBoxType.Warning, Message = "License expires in 5 days" },
        new MessageBoxMessage
        {
            Type = MessageBoxType.Error,
            Message = "Failed to load data",
            ExtendedMessage = "Connection refused at 10.0.0.5:443",
        },
    };

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "message-box");
        builder.AddComponentParameter(2, "Title", "MessageBox");
        builder.AddComponentParameter(3, "IsWip", true);
        builder.AddAttribute(4, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddMarkupContent(5, "Stacked alerts with collapsible details — usually wired to controllers via @ref")));
        builder.AddAttribute(6, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(7, "div");
            body.AddAttribute(8, "class", "demo-section demo-section--gap");
            body.AddMarkupContent(9, "<div class=\"demo-section-header\"><h3>Default visible messages</h3>\r\n                <span>Visible=\"true\" + DefaultMessages</span></div>\r\n            ");
            // Visible is passed as true together with DefaultMessages, so this instance shows the
            // three messages without any call from code.
            body.OpenComponent<MessageBox>(10);
            body.AddComponentParameter(11, "Visible", true);
            body.AddComponentParameter(12, "DefaultMessages", _messages);
            body.CloseComponent();
            body.CloseElement();
            body.AddMarkupContent(13, "\r\n\r\n        ");

            body.OpenElement(14, "div");
            body.AddAttribute(15, "class", "demo-section demo-section--gap");
            body.AddMarkupContent(16, "<div class=\"demo-section-header\"><h3>Imperative API</h3>\r\n                <span>ShowSuccess / ShowMessage / ShowErrorMessage / Hide via @ref</span></div>\r\n            ");
            body.OpenElement(17, "div");
            body.AddAttribute(18, "class", "demo-button-row mb-2");

            body.OpenComponent<Button>(19);
            body.AddComponentParameter(20, "Style", ButtonStyle.Primary);
            // Each Button gets a method group wrapped in an EventCallback with this as receiver.
            // The handlers at the end of the class forward the click to _box.
            body.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create(this, ShowSuccess));
            body.AddAttribute(22, "ChildContent", (RenderFragment)(content => content.AddContent(23, "Show success")));
            body.CloseComponent();
            body.AddMarkupContent(24, "\r\n                ");

            body.OpenComponent<Button>(25);
            body.AddComponentParameter(26, "Style", ButtonStyle.Secondary);
            body.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create(this, ShowWarning));
            body.AddAttribute(28, "ChildContent", (RenderFragment)(content => content.AddContent(29, "Show warning")));
            body.CloseComponent();
            body.AddMarkupContent(30, "\r\n                ");

            body.OpenComponent<Button>(31);
            body.AddComponentParameter(32, "Style", ButtonStyle.Danger);
            body.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create(this, ShowError));
            body.AddAttribute(34, "ChildContent", (RenderFragment)(content => content.AddContent(35, "Show error")));
            body.CloseComponent();
            body.AddMarkupContent(36, "\r\n                ");

            body.OpenComponent<Button>(37);
            body.AddComponentParameter(38, "Style", ButtonStyle.Secondary);
            body.AddComponentParameter(39, "OnClick", EventCallback.Factory.Create(this, HideAll));
            body.AddAttribute(40, "ChildContent", (RenderFragment)(content => content.AddContent(41, "Hide")));
            body.CloseComponent();

            body.CloseElement();
            body.AddMarkupContent(42, "\r\n            ");
            // This instance gets no parameters, so its content comes only from the method calls
            // made on the captured reference.
            body.OpenComponent<MessageBox>(43);
            // The renderer runs this capture when it attaches the component and passes the
            // instance as object, hence the cast before storing it.
            body.AddComponentReferenceCapture(44, reference => _box = (MessageBox)reference);
            body.CloseComponent();
            body.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each handler uses ?. so that a click arriving before the capture does nothing instead of
    /// throwing. The warning and error calls pass null as their last argument, so only the main
    /// message text is supplied.
    /// </summary>
    private void ShowSuccess() => _box?.ShowSuccess("Saved");
    private void ShowWarning() => _box?.ShowMessage(MessageBoxType.Warning, "Heads up — disk space low", null);
    private void ShowError() => _box?.ShowErrorMessage("Something went wrong", null);
    private void HideAll() => _box?.Hide();
}
