/*
 * Renders three labelled editors for a transport rule disclaimer: a location dropdown, a
 * fallback-action dropdown and a multi-line text box. Each editor is two-way bound through a Value
 * parameter and a matching Changed callback. When a child editor reports an edit, the matching
 * handler first stores the value on this component and then raises the Changed callback so the
 * parent can update its own copy. The markup is built in code, and every caption is looked up
 * through LocalizationHelper by a resource key.
 */
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

public class SetDisclaimer : ComponentBase
{
    [Parameter] public ExchangeTransportRuleDisclaimerLocationEnumUi? DisclaimerLocation { get; set; }
    [Parameter] public EventCallback<ExchangeTransportRuleDisclaimerLocationEnumUi?> DisclaimerLocationChanged { get; set; }
    [Parameter] public ExchangeTransportRuleDisclaimerFallbackActionEnumUi? FallbackAction { get; set; }
    [Parameter] public EventCallback<ExchangeTransportRuleDisclaimerFallbackActionEnumUi?> FallbackActionChanged { get; set; }
    [Parameter] public string DisclaimerText { get; set; }
    [Parameter] public EventCallback<string> DisclaimerTextChanged { get; set; }

    /// <summary>
    /// The local field is set before the parent is notified so that the re-render that follows this
    /// event already shows the new text, even if the parent does not pass it back.
    /// </summary>
    private async Task OnTextChanged(string text)
    {
        DisclaimerText = text;
        await DisclaimerTextChanged.InvokeAsync(DisclaimerText);
    }

    /// <summary>
    /// This passes the argument on rather than the property, but the two hold the same value once
    /// the assignment has run.
    /// </summary>
    private async Task OnActionChanged(ExchangeTransportRuleDisclaimerFallbackActionEnumUi? fallbackAction)
    {
        FallbackAction = fallbackAction;
        await FallbackActionChanged.InvokeAsync(fallbackAction);
    }

    private async Task OnLocationChanged(ExchangeTransportRuleDisclaimerLocationEnumUi? location)
    {
        DisclaimerLocation = location;
        await DisclaimerLocationChanged.InvokeAsync(DisclaimerLocation);
    }

    /// <summary>
    /// The integer passed with each call is a fixed sequence number that Blazor's diffing uses to
    /// match frames between renders, so each must stay a unique literal tied to its position in the
    /// code, not a computed value.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize(this, "Label.Action", null));
        // Only the two dropdown rows get the mb-0 class; the text row below keeps the editor's
        // default spacing.
        builder.AddComponentParameter(2, "Class", "mb-0");
        // The child content is a nested RenderFragment, so its frames are written through the
        // lambda's own builder, not the outer one.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(labelContent =>
        {
            labelContent.OpenComponent<FormGroup>(4);
            labelContent.AddAttribute(5, "ChildContent", (RenderFragment)(groupContent =>
            {
                groupContent.OpenComponent<DropdownEnum<ExchangeTransportRuleDisclaimerLocationEnumUi>>(6);
                groupContent.AddComponentParameter(7, "Value", DisclaimerLocation);
                // Creating the callback with this as the receiver makes Blazor re-render this
                // component after OnLocationChanged completes.
                groupContent.AddComponentParameter(8, "ValueChanged",
                    EventCallback.Factory.Create<ExchangeTransportRuleDisclaimerLocationEnumUi?>(this, OnLocationChanged));
                groupContent.AddComponentParameter(9, "DefaultLabel", LocalizationHelper.Localize(this, "Item.Default", null));
                groupContent.CloseComponent();
            }));
            labelContent.CloseComponent();
        }));
        builder.CloseComponent();
        // A literal line break is placed between sibling editors as whitespace in the output
        // markup.
        builder.AddMarkupContent(10, "\r\n");

        builder.OpenComponent<EditorWithLabel>(11);
        builder.AddComponentParameter(12, "Label", LocalizationHelper.Localize(this, "Label.FallbackAction", null));
        builder.AddComponentParameter(13, "Class", "mb-0");
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(labelContent =>
        {
            labelContent.OpenComponent<FormGroup>(15);
            labelContent.AddAttribute(16, "ChildContent", (RenderFragment)(groupContent =>
            {
                groupContent.OpenComponent<DropdownEnum<ExchangeTransportRuleDisclaimerFallbackActionEnumUi>>(17);
                groupContent.AddComponentParameter(18, "Value", FallbackAction);
                groupContent.AddComponentParameter(19, "ValueChanged",
                    EventCallback.Factory.Create<ExchangeTransportRuleDisclaimerFallbackActionEnumUi?>(this, OnActionChanged));
                groupContent.AddComponentParameter(20, "DefaultLabel", LocalizationHelper.Localize(this, "Item.Default", null));
                groupContent.CloseComponent();
            }));
            labelContent.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(21, "\r\n");

        builder.OpenComponent<EditorWithLabel>(22);
        builder.AddComponentParameter(23, "Label", LocalizationHelper.Localize(this, "Label.Text", null));
        builder.AddAttribute(24, "ChildContent", (RenderFragment)(labelContent =>
        {
            // The disclaimer body uses a text area, not a single-line input, so multi-line text
            // can be entered.
            labelContent.OpenComponent<TextAreaInput>(25);
            labelContent.AddComponentParameter(26, "Value", DisclaimerText);
            labelContent.AddComponentParameter(27, "ValueChanged",
                EventCallback.Factory.Create<string>(this, OnTextChanged));
            labelContent.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
