/*
 * Renders two labelled dropdowns: one picks a comparison attribute and the other a comparison
 * operator. Each dropdown is bound two-way to a nullable enum parameter. A choice in a dropdown
 * flows through ValueChanged into the matching Current setter. That setter ignores an unchanged
 * value, stores the new one, raises the parent's Changed callback and then calls
 * NotifyFieldChanged. The two values are independent, and either may be null.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// Keeps no fields of its own; the two parameters are the only storage, so each render reads
/// whatever the parent last bound or the setters last wrote.
/// </summary>
public class AttributeComparisonEditor : EditorComponentBase
{
    [Parameter]
    public ExchangeTransportRuleADComparisonAttributeEnumUi? ComparisonAttribute { get; set; }

    [Parameter]
    public EventCallback<ExchangeTransportRuleADComparisonAttributeEnumUi?> ComparisonAttributeChanged { get; set; }

    /// <summary>
    /// Bound to the dropdown instead of the raw parameter, so every change from the UI goes through
    /// the duplicate check and field notification below.
    /// </summary>
    protected ExchangeTransportRuleADComparisonAttributeEnumUi? CurrentComparisonAttribute
    {
        get => ComparisonAttribute;
        set
        {
            // Nullable enum equality treats two nulls as equal, so re-reporting an unchanged
            // value, null included, raises no callback and no field notification.
            if (ComparisonAttribute == value)
            {
                return;
            }

            // Storing locally first means the next render shows the new choice even if the parent
            // does not pass it back.
            ComparisonAttribute = value;
            // The returned task is discarded, so NotifyFieldChanged runs without waiting for the
            // parent's handler to finish.
            _ = ComparisonAttributeChanged.InvokeAsync(ComparisonAttribute);
            NotifyFieldChanged();
        }
    }

    [Parameter]
    public ExchangeTransportRuleADComparisonOperatorEnumUi? ComparisonOperator { get; set; }

    [Parameter]
    public EventCallback<ExchangeTransportRuleADComparisonOperatorEnumUi?> ComparisonOperatorChanged { get; set; }
    /// <summary>
    /// Same pattern as CurrentComparisonAttribute: skip equal values, store, raise
    /// ComparisonOperatorChanged, then notify.
    /// </summary>
    protected ExchangeTransportRuleADComparisonOperatorEnumUi? CurrentComparisonOperator
    {
        get => ComparisonOperator;
        set
        {
            if (ComparisonOperator == value)
            {
                return;
            }

            ComparisonOperator = value;
            _ = ComparisonOperatorChanged.InvokeAsync(ComparisonOperator);
            NotifyFieldChanged();
        }
    }

    /// <summary>
    /// Sequence numbers are fixed literals in source order, as the render tree diff needs, and
    /// child fragments continue the numbering of their parent.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize(this, "Label.Property", null));
        builder.AddComponentParameter(2, "Class", "mb-0");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(groupBuilder =>
        {
            groupBuilder.OpenComponent<FormGroup>(4);
            groupBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(dropdownBuilder =>
            {
                dropdownBuilder.OpenComponent<DropdownEnum<ExchangeTransportRuleADComparisonAttributeEnumUi>>(6);
                dropdownBuilder.AddComponentParameter(7, "DefaultLabel", LocalizationHelper.Localize(this, "Item.Default", null));
                dropdownBuilder.AddComponentParameter(8, "Value", CurrentComparisonAttribute);
                dropdownBuilder.AddComponentParameter(9, "ValueChanged",
                    EventCallback.Factory.Create<ExchangeTransportRuleADComparisonAttributeEnumUi?>(this, value => CurrentComparisonAttribute = value));
                dropdownBuilder.CloseComponent();
            }));
            groupBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        // Plain whitespace markup between the two labelled groups; it carries no content.
        builder.AddMarkupContent(10, "\r\n");
        builder.OpenComponent<EditorWithLabel>(11);
        builder.AddComponentParameter(12, "Label", LocalizationHelper.Localize(this, "Label.Operator", null));
        builder.AddComponentParameter(13, "Class", "mb-0");
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(groupBuilder =>
        {
            groupBuilder.OpenComponent<FormGroup>(15);
            groupBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(dropdownBuilder =>
            {
                dropdownBuilder.OpenComponent<DropdownEnum<ExchangeTransportRuleADComparisonOperatorEnumUi>>(17);
                dropdownBuilder.AddComponentParameter(18, "DefaultLabel", LocalizationHelper.Localize(this, "Item.Default", null));
                dropdownBuilder.AddComponentParameter(19, "Value", CurrentComparisonOperator);
                dropdownBuilder.AddComponentParameter(20, "ValueChanged",
                    EventCallback.Factory.Create<ExchangeTransportRuleADComparisonOperatorEnumUi?>(this, value => CurrentComparisonOperator = value));
                dropdownBuilder.CloseComponent();
            }));
            groupBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
