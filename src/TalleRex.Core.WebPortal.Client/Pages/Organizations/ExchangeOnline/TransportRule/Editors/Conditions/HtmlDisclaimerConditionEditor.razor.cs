using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;

/// <summary>
/// Editor component for HTML disclaimer transport rule actions within Exchange Online.
/// Provides UI elements to configure the disclaimer placement, fallback action, and HTML content.
/// </summary>
/// <typeparam name="T">The type representing the rule action data model.</typeparam>
public class HtmlDisclaimerConditionEditor<T> : ConditionEditorBase<T>
{
    /// <summary>
    /// Gets or sets the selected disclaimer placement location within the outgoing message.
    /// </summary>
    /// <remarks>
    /// This parameter is required and must be set by the parent component.
    /// The <see cref="EventCallback{TValue}"/> <see cref="LocationChanged"/> is notified upon change.
    /// </remarks>
    [Parameter, EditorRequired]
    public ExchangeOnlineTransportRuleDisclaimerLocation? Location { get; set; }

    /// <summary>
    /// Event callback invoked when the <see cref="Location"/> property changes.
    /// </summary>
    [Parameter]
    public EventCallback<ExchangeOnlineTransportRuleDisclaimerLocation?> LocationChanged { get; set; }

    /// <summary>
    /// Gets or sets the fallback action to apply if the disclaimer template is malformed.
    /// </summary>
    /// <remarks>
    /// This parameter is required and must be set by the parent component.
    /// The <see cref="EventCallback{TValue}"/> <see cref="FallbackActionChanged"/> is notified upon change.
    /// </remarks>
    [Parameter, EditorRequired]
    public ExchangeOnlineTransportRuleDisclaimerFallbackAction? FallbackAction { get; set; }

    /// <summary>
    /// Event callback invoked when the <see cref="FallbackAction"/> property changes.
    /// </summary>
    [Parameter]
    public EventCallback<ExchangeOnlineTransportRuleDisclaimerFallbackAction?> FallbackActionChanged { get; set; }

    /// <summary>
    /// Gets or sets the HTML text of the disclaimer to be inserted.
    /// </summary>
    /// <remarks>
    /// This parameter is required and must be set by the parent component.
    /// The <see cref="EventCallback{TValue}"/> <see cref="TextChanged"/> is notified upon change.
    /// </remarks>
    [Parameter, EditorRequired]
    public string Text { get; set; } = null!;

    /// <summary>
    /// Event callback invoked when the <see cref="Text"/> property changes.
    /// </summary>
    [Parameter]
    public EventCallback<string> TextChanged { get; set; }

    /// <inheritdoc />
    protected override async Task DeleteConditionAsync()
    {
        // All three values are cleared and the parent's bound values are updated through their
        // Changed callbacks.
        Location = null;
        FallbackAction = null;
        // Text is set to null even though it is declared non-nullable, so after delete it is null
        // rather than empty.
        Text = null;
        await LocationChanged.InvokeAsync(Location);
        await FallbackActionChanged.InvokeAsync(FallbackAction);
        await TextChanged.InvokeAsync(Text);

        // Unlike the header editor, NotifyFieldChanged is not called here, so no validation runs
        // on delete.
        await ConditionDeleted.InvokeAsync();
    }

    /// <summary>
    /// Location is nullable so the dropdown can report that no placement is chosen; null is
    /// forwarded to the parent as is.
    /// </summary>
    private async Task OnLocationChanged(ExchangeOnlineTransportRuleDisclaimerLocation? arg)
    {
        Location = arg;
        // The parent is awaited before validation so the field is checked against the value the
        // parent holds.
        await LocationChanged.InvokeAsync(Location);
        NotifyFieldChanged();
    }

    /// <summary>
    /// Same store, notify parent, then validate order as for Location.
    /// </summary>
    private async Task OnFallbackActionChanged(ExchangeOnlineTransportRuleDisclaimerFallbackAction? arg)
    {
        FallbackAction = arg;
        await FallbackActionChanged.InvokeAsync(FallbackAction);
        NotifyFieldChanged();
    }

    /// <summary>
    /// The disclaimer HTML is passed through as typed; no encoding or checking takes place here.
    /// </summary>
    private async Task OnTextChanged(string arg)
    {
        Text = arg;
        await TextChanged.InvokeAsync(Text);
        NotifyFieldChanged();
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ConditionContainerFor<T>>(0);
        builder.AddComponentParameter(1, "For", For);
        builder.AddComponentParameter(2, "DeleteConditionButtonClicked", EventCallback.Factory.Create(this, DeleteConditionAsync));
        builder.AddComponentParameter(3, "Visible", Visible);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<EditorWithLabel>(5);
            // Labels are localized by property name, so renaming Location, FallbackAction or Text
            // changes their keys.
            content.AddComponentParameter(6, "Label", LocalizationHelper.Localize<HtmlDisclaimerConditionEditor<T>>(this, nameof(Location)));
            content.AddComponentParameter(7, "LabelClass", "d-block w-100");
            content.AddComponentParameter(8, "ChildContent", (RenderFragment)(field =>
            {
                // Options come from the enum type, so adding a member to the placement enum adds a
                // dropdown choice with no change here.
                field.OpenComponent<DropdownEnum<ExchangeOnlineTransportRuleDisclaimerLocation>>(9);
                // The nullable value is passed, so an unset location shows as no selection.
                field.AddComponentParameter(10, "Value", Location);
                field.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<ExchangeOnlineTransportRuleDisclaimerLocation?>(this, OnLocationChanged));
                field.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<EditorWithLabel>(12);
            content.AddComponentParameter(13, "Label", LocalizationHelper.Localize<HtmlDisclaimerConditionEditor<T>>(this, nameof(FallbackAction)));
            content.AddComponentParameter(14, "LabelClass", "d-block w-100");
            content.AddComponentParameter(15, "ChildContent", (RenderFragment)(field =>
            {
                field.OpenComponent<DropdownEnum<ExchangeOnlineTransportRuleDisclaimerFallbackAction>>(16);
                field.AddComponentParameter(17, "Value", FallbackAction);
                field.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<ExchangeOnlineTransportRuleDisclaimerFallbackAction?>(this, OnFallbackActionChanged));
                field.CloseComponent();
            }));
            content.CloseComponent();

            // The text field gets no LabelClass, unlike the two dropdowns above, so its label
            // keeps the default layout.
            content.OpenComponent<EditorWithLabel>(19);
            content.AddComponentParameter(20, "Label", LocalizationHelper.Localize<HtmlDisclaimerConditionEditor<T>>(this, nameof(Text)));
            content.AddComponentParameter(21, "ChildContent", (RenderFragment)(field =>
            {
                field.OpenComponent<TextAreaInput>(22);
                field.AddComponentParameter(23, "Value", Text);
                field.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, OnTextChanged));
                field.AddComponentParameter(25, "Rows", (int?)7);
                field.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
