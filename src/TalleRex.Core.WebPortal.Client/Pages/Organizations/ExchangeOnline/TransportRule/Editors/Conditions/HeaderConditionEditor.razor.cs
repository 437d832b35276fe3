using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions;

/// <summary>
/// Editor component for header-based conditions within an Exchange Online transport rule.
/// Allows configuring the header name and value to match against email headers.
/// </summary>
/// <remarks>
/// This component inherits from <see cref="Base.ConditionEditorBase{T}"/> and adds properties for the target header name and value.
/// Change notifications are propagated to the parent for validation and state updates.
/// </remarks>
/// <typeparam name="T">The type representing the condition (e.g., model for the condition data).</typeparam>
public class HeaderConditionEditor<T> : ConditionEditorBase<T>
{
    /// <summary>
    /// Gets or sets the header name to match in incoming messages.
    /// This is a required parameter and represents the header field name.
    ///
    /// Example use case: Match an SPF verification result header such as "Authentication-Results".
    /// </summary>
    [Parameter, EditorRequired]
    public string HeaderName { get; set; } = null!;

    /// <summary>
    /// Gets or sets the callback invoked when the <see cref="HeaderName"/> changes.
    /// This enables two-way data binding for the header name parameter.
    /// </summary>
    [Parameter]
    public EventCallback<string> HeaderNameChanged { get; set; }

    /// <summary>
    /// Gets or sets the header value to match within the header.
    /// This is a required parameter and represents the value part of the header.
    ///
    /// Example use case: Match the SPF result "fail" in the Authentication-Results header.
    /// </summary>
    [Parameter, EditorRequired]
    public string HeaderValue { get; set; } = null!;

    /// <summary>
    /// Gets or sets the callback invoked when the <see cref="HeaderValue"/> changes.
    /// This enables two-way data binding for the header value parameter.
    /// </summary>
    [Parameter]
    public EventCallback<string> HeaderValueChanged { get; set; }

    /// <inheritdoc />
    protected override async Task DeleteConditionAsync()
    {
        // Both fields are cleared and the parent's bound values are updated through
        // HeaderNameChanged and HeaderValueChanged.
        HeaderName = null;
        HeaderValue = null;
        await HeaderNameChanged.InvokeAsync(HeaderName);
        await HeaderValueChanged.InvokeAsync(HeaderValue);

        // Validation is notified before the parent learns of the delete, so any re-validation sees
        // the cleared values.
        NotifyFieldChanged();

        await ConditionDeleted.InvokeAsync();
    }

    /// <summary>
    /// Handler for the name input: the local value is stored first so the callback and the
    /// validation notice both see the new name.
    /// </summary>
    private async Task OnHeaderNameChanged(string arg)
    {
        HeaderName = arg;
        // The parent is awaited before validation runs, so a parent that rewrites the bound value
        // does so before the field is checked.
        await HeaderNameChanged.InvokeAsync(HeaderName);
        NotifyFieldChanged();
    }

    private async Task OnHeaderValueChanged(string arg)
    {
        // Same order as for the name: store, inform the parent, then notify validation.
        HeaderValue = arg;
        await HeaderValueChanged.InvokeAsync(HeaderValue);
        NotifyFieldChanged();
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Container for a single header-based transport rule condition
        builder.OpenComponent<ConditionContainerFor<T>>(0);
        // For identifies the bound model member to the container, which the field-change
        // notification relies on.
        builder.AddComponentParameter(1, "For", For);
        // Delete from the container goes through this editor's override, so fields are cleared
        // before ConditionDeleted reaches the parent.
        builder.AddComponentParameter(2, "DeleteConditionButtonClicked", EventCallback.Factory.Create(this, DeleteConditionAsync));
        builder.AddComponentParameter(3, "Visible", Visible);
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(content =>
        {
            // Editor field for the target header name
            content.OpenComponent<EditorWithLabel>(5);
            // The label is looked up by property name, so renaming HeaderName changes the
            // localization key as well.
            content.AddComponentParameter(6, "Label", LocalizationHelper.Localize<HeaderConditionEditor<T>>(this, nameof(HeaderName)));
            content.AddComponentParameter(7, "Class", "w-100");
            content.AddComponentParameter(8, "ChildContent", (RenderFragment)(field =>
            {
                field.OpenComponent<TextInput<string>>(9);
                field.AddComponentParameter(10, "Value", HeaderName);
                field.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, OnHeaderNameChanged));
                field.AddComponentParameter(12, "Class", "w-100");
                field.CloseComponent();
            }));
            content.CloseComponent();

            // Editor field for the header value to match
            content.OpenComponent<EditorWithLabel>(13);
            // Renaming HeaderValue also changes this localization key.
            content.AddComponentParameter(14, "Label", LocalizationHelper.Localize<HeaderConditionEditor<T>>(this, nameof(HeaderValue)));
            content.AddComponentParameter(15, "Class", "w-100");
            content.AddComponentParameter(16, "ChildContent", (RenderFragment)(field =>
            {
                // A multi-line area with seven rows is used for the value, since a matched header
                // value can be long.
                field.OpenComponent<TextAreaInput>(17);
                field.AddComponentParameter(18, "Value", HeaderValue);
                field.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, OnHeaderValueChanged));
                field.AddComponentParameter(20, "Rows", (int?)7);
                field.AddComponentParameter(21, "Class", "w-100");
                field.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
