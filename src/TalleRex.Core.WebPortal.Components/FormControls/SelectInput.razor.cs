/*
 * Renders a select bound to the inherited CurrentValue, with an optional placeholder option
 * followed by one option per DropdownItem. While Items is null, it renders a form-control div
 * holding a labelled Spinner instead. Selection changes go to the inherited HandleInput, and
 * Disabled applies to the whole select.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls;

/// <summary>
/// Input select component.
/// </summary>
public class SelectInput<TValue> : InputComponentBase<TValue>
{
    /// <summary>
    /// Used by templates
    /// </summary>
    [Parameter] public DropdownItem<TValue>[]? Items { get; set; }

    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// When set, an empty-valued, disabled option is rendered first.
    /// </summary>
    [Parameter] public string? Placeholder { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Only null counts as loading; an empty array still renders a select, holding at most the
        // placeholder option.
        if (Items is not null)
        {
            builder.OpenElement(0, "select");
            builder.AddAttribute(1, "onchange", HandleInput);
            builder.AddAttribute(2, "value", (object?)CurrentValue);
            builder.AddAttribute(3, "class", "form-control " + Class);
            builder.AddAttribute(4, "disabled", Disabled);
            builder.AddMarkupContent(5, "<button><selectedcontent></selectedcontent></button>");

            if (Placeholder is not null)
            {
                builder.OpenElement(6, "option");
                builder.AddAttribute(7, "value");
                builder.AddAttribute(8, "disabled");
                // The placeholder shows as selected only while CurrentValue is null.
                builder.AddAttribute(9, "selected", CurrentValue is null);
                builder.AddContent(10, Placeholder);
                builder.CloseElement();
            }

            foreach (var item in Items)
            {
                builder.OpenElement(11, "option");
                // Each option's value is the item's Key, and its visible text is Label.
                builder.AddAttribute(12, "value", (object?)item.Key);
                builder.AddAttribute(13, "disabled", item.Disabled);
                builder.AddContent(14, item.Label);
                builder.CloseElement();
            }

            builder.CloseElement();
        }
        else
        {
            // Loading state rendered in place of the select until Items is supplied.
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "form-control");
            builder.OpenComponent<Spinner>(17);
            builder.AddComponentParameter(18, "DisplayLabel", true);
            builder.AddComponentParameter(19, "Class", "pl-2");
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
