/*
 * Shows a fixed set of system categories as a checkbox list and binds them to one string parameter
 * that holds the chosen category names separated by CRLF. OnParametersSet parses the incoming
 * Value into the selection array. BuildRenderTree passes that array and the item list to
 * CheckBoxList. When the user toggles a box, the handler joins the new selection back into Value
 * and raises ValueChanged for the parent's binding.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalMailboxRules.Components;

public class SystemCategoryEditor : ComponentBase
{
    /// <summary>
    /// Labels are localized when each component instance is created, while Value holds the raw
    /// category name that is written into the bound string.
    /// </summary>
    private readonly CheckBoxListItem<string>[] _items = 
    [
        new() { Label = LocalizationHelper.Localize(typeof(SystemCategoryEditor), "NotDefined"),            Value = "NotDefined" },
        new() { Label = LocalizationHelper.Localize(typeof(SystemCategoryEditor), "FromContact"),           Value = "FromContact" },
        new() { Label = LocalizationHelper.Localize(typeof(SystemCategoryEditor), "Newsletter"),            Value = "Newsletter" },
        new() { Label = LocalizationHelper.Localize(typeof(SystemCategoryEditor), "Photo"),                 Value = "Photo" },
        new() { Label = LocalizationHelper.Localize(typeof(SystemCategoryEditor), "SocialUpdate"),          Value = "SocialUpdate" },
        new() { Label = LocalizationHelper.Localize(typeof(SystemCategoryEditor), "Video"),                 Value = "Video" },
        new() { Label = LocalizationHelper.Localize(typeof(SystemCategoryEditor), "Document"),              Value = "Document" },
        new() { Label = LocalizationHelper.Localize(typeof(SystemCategoryEditor), "File"),                  Value = "File" },
        new() { Label = LocalizationHelper.Localize(typeof(SystemCategoryEditor), "ShippingNotification"),  Value = "ShippingNotification" },
        new() { Label = LocalizationHelper.Localize(typeof(SystemCategoryEditor), "LiveView"),              Value = "LiveView" },
        new() { Label = LocalizationHelper.Localize(typeof(SystemCategoryEditor), "DocumentPlus"),          Value = "DocumentPlus" },
        new() { Label = LocalizationHelper.Localize(typeof(SystemCategoryEditor), "Family"),                Value = "Family" },
        new() { Label = LocalizationHelper.Localize(typeof(SystemCategoryEditor), "Bills"),                 Value = "Bills" },
        new() { Label = LocalizationHelper.Localize(typeof(SystemCategoryEditor), "Shopping"),              Value = "Shopping" },
        new() { Label = LocalizationHelper.Localize(typeof(SystemCategoryEditor), "Travel"),                Value = "Travel" }
    ];

    /// <summary>
    /// Starts as an empty array so CheckBoxList gets a non-null selection before any Value has been
    /// parsed.
    /// </summary>
    private string[] _selected = [];

    [Parameter]
    public string? Value { get; set; }

    [Parameter]
    public EventCallback<string?> ValueChanged { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CheckBoxList<string>>(0);
        builder.AddComponentParameter(1, "ItemClass", "d-block");
        builder.AddComponentParameter(2, "Items", _items);
        builder.AddComponentParameter(3, "SelectedItems", _selected);
        // Passing this as the receiver makes the component re-render after the handler runs.
        builder.AddComponentParameter(4, "SelectedItemsChanged", EventCallback.Factory.Create<string[]>(this, SelectedItemsChanged));
        builder.CloseComponent();
    }

    private void SelectedItemsChanged(string[] selected)
    {
        _selected = selected;
        // For example, ["Photo", "Video"] becomes "Photo\r\nVideo", and an empty selection becomes
        // an empty string.
        Value     = string.Join("\r\n", selected);

        ValueChanged.InvokeAsync(Value);
    }

    /// <summary>
    /// Splitting on '\r' leaves a leading '\n' on later pieces, which Trim removes:
    /// "Photo\r\nVideo" gives ["Photo", "Video"]. Empty pieces are dropped, and a null Value gives
    /// an empty selection.
    /// </summary>
    protected override void OnParametersSet() => 
        _selected = Value?.Split('\r')?.Select(x => x.Trim())?.Where(x => !string.IsNullOrEmpty(x))?.ToArray() ?? [];
}
