/*
 * Renders a dictionary of keys and labels as a group of radio inputs that share one name, each
 * with a label, an optional tooltip icon and an optional external link, with the ItemsContent
 * fragment placed after the selected item's block. A click flows from the input's onchange into
 * OnChange, which stores the key, raises SelectedItemChanged for two-way binding and then
 * OnItemChanged. Whether an input is disabled depends on DisabledItems when it has entries, and
 * otherwise on Disabled alone. Tooltip and link lookups go through small helpers that return null
 * when the dictionary or the key is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls;

#pragma warning disable CA1030 // Use events where appropriate

/// <summary>
/// Renders a form input element for selecting an available option as radio buttons.
/// </summary>
public class Radio<TKey> : ComponentBase
{
    /// <summary>
    /// Every input of this instance gets this name, so the browser lets only one of them be checked
    /// at a time; it also prefixes each input id.
    /// </summary>
    private string GroupName => $"radio{GetHashCode()}";

    /// <summary>
    /// Gets or set the list of Items that will be used to populate the radio buttons.
    /// </summary>
    [Parameter]
    public IDictionary<TKey, string>? Items { get; set; }

    /// <summary>
    /// Gets of sets the list of Items that should be disabled.
    /// </summary>
    [Parameter]
    public TKey[]? DisabledItems { get; set; }

    /// <summary>
    /// Gets or sets the Selected item.
    /// </summary>
    [Parameter] public TKey SelectedItem { get; set; }

    /// <summary>
    /// EventCallback for SelectedItem for two-way binding.
    /// </summary>
    [Parameter] public EventCallback<TKey> SelectedItemChanged { get; set; }

    /// <summary>
    /// Disables every item, with or without DisabledItems, and makes OnChange ignore changes.
    /// </summary>
    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// List item class.
    /// </summary>
    [Parameter] public string? ItemClass { get; set; }

    /// <summary>
    /// List class.
    /// </summary>
    [Parameter] public string? Class { get; set; }

    /// <summary>
    /// Renders below each item.
    /// </summary>
    [Parameter] public RenderFragment<TKey>? ItemsContent { get; set; }

    /// <summary>
    /// Raised after SelectedItemChanged, and only when a handler is attached.
    /// </summary>
    [Parameter] public EventCallback OnItemChanged { get; set; }

    /// <summary>
    /// Tooltips dictionary. Key is TKey, value is tooltip text.
    /// </summary>
    [Parameter] public IDictionary<TKey, string>? Tooltips { get; set; }

    /// <summary>
    /// Tooltip placement.
    /// </summary>
    [Parameter] public Tooltip.TooltipPlacement TooltipPlacement { get; set; }

    /// <summary>
    /// Links dictionary. Key is TKey, value is a Tuple of <c>(url, linkText)</c>
    /// </summary>
    [Parameter] public IDictionary<TKey, (string Url, string Text)>? Links { get; set; }

    /// <summary>
    /// When true, each item gets custom-control-inline; defaults to true.
    /// </summary>
    [Parameter] public bool Inline { get; set; } = true;

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A null Items renders nothing at all, not even the wrapping div.
        if (Items is null)
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", Class);

        foreach (var item in Items)
        {
            // For example, a GroupName of radio123 and key 3 give radio123_3, which the label's
            // for attribute points back to.
            var inputId = $"{GroupName}_{item.Key}";
            // With a null or empty DisabledItems, the per-item check is skipped and Disabled
            // decides for all inputs.
            var hasDisabledItems = DisabledItems?.Any() ?? false;

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class",
                "custom-control custom-radio " + (Inline ? "custom-control-inline" : string.Empty) + " " + ItemClass);

            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "type", "radio");
            builder.AddAttribute(6, "class", "custom-control-input");
            builder.AddAttribute(7, "id", inputId);
            builder.AddAttribute(8, "name", GroupName);
            builder.AddAttribute(9, "value", (object?)item.Key);
            // Compares string forms, so keys count as checked when their ToString results match.
            builder.AddAttribute(10, "checked", SelectedItem?.ToString() == item.Key.ToString());
            builder.AddAttribute(11, "disabled", hasDisabledItems ? IsDisabled(item) : Disabled);
            // The lambda captures this iteration's item, so each input reports its own key.
            builder.AddAttribute(12, "onchange",
                EventCallback.Factory.Create<ChangeEventArgs>(this, () => OnChange(item.Key)));
            builder.CloseElement();

            builder.OpenElement(13, "label");
            builder.AddAttribute(14, "class", "custom-control-label");
            builder.AddAttribute(15, "for", inputId);
            builder.AddContent(16, item.Value);

            // The info icon appears only when the tooltip text is not blank.
            if (!string.IsNullOrWhiteSpace(GetTooltipText(item.Key)))
            {
                builder.OpenComponent<Tooltip.Tooltip>(17);
                builder.AddComponentParameter(18, "Title", GetTooltipText(item.Key));
                builder.AddComponentParameter(19, "Placement", TooltipPlacement);
                builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(content =>
                    content.AddMarkupContent(21, "<i class=\"fas fa-info-circle ml-1\"></i>")));
                builder.CloseComponent();
            }

            // A link needs both a non-blank URL and non-blank text.
            if (!string.IsNullOrWhiteSpace(GetLinkUrl(item.Key)) && !string.IsNullOrWhiteSpace(GetLinkText(item.Key)))
            {
                builder.OpenElement(22, "a");
                builder.AddAttribute(23, "href", GetLinkUrl(item.Key));
                builder.AddAttribute(24, "target", "_blank");
                builder.AddAttribute(25, "class", "ml-2");
                builder.AddContent(26, GetLinkText(item.Key));
                builder.AddMarkupContent(27, "<i class=\"fas fa-external-link-alt ml-1\"></i>");
                builder.CloseElement();
            }

            // Closes the label, then the item's div.
            builder.CloseElement();
            builder.CloseElement();

            // Uses default equality, unlike the string comparison for checked, and renders outside
            // the item's div.
            if (EqualityComparer<TKey>.Default.Equals(item.Key, SelectedItem))
            {
                builder.AddContent(28, ItemsContent?.Invoke(item.Key));
            }
        }

        builder.CloseElement();
    }

    private async Task OnChange(TKey item)
    {
        // Changes are dropped when the whole control is disabled.
        if (Disabled)
            return;

        // The key is stored locally before the callbacks, so the next render shows the choice even
        // if the parent does not bind it back.
        SelectedItem = item;
        await SelectedItemChanged.InvokeAsync(item);
        if (OnItemChanged.HasDelegate)
        {
            await OnItemChanged.InvokeAsync();
        }
    }

    /// <summary>
    /// Disabled overrides the list; otherwise the key must appear in DisabledItems.
    /// </summary>
    private bool IsDisabled(KeyValuePair<TKey, string> item)
    {
        if (Disabled)
            return true;
        return DisabledItems?.Contains(item.Key) ?? false;
    }

    /// <summary>
    /// Returns null when there is no dictionary or no entry for the key, which the renderer treats
    /// as no tooltip.
    /// </summary>
    private string? GetTooltipText(TKey key)
    {
        if (Tooltips is not null && Tooltips.TryGetValue(key, out var tooltip))
            return tooltip;
        return null;
    }

    private string? GetLinkUrl(TKey key)
    {
        if (Links is not null && Links.TryGetValue(key, out var link))
            return link.Url;
        return null;
    }

    private string? GetLinkText(TKey key)
    {
        if (Links is not null && Links.TryGetValue(key, out var link))
            return link.Text;
        return null;
    }
}
