/*
 * Edits a string array bound through Value and ValueChanged. When not Disabled, a text input holds
 * pending text and an Add button appends it. Each entry is rendered as a list item with a delete
 * link that is hidden while Disabled. Add and delete both assign a new array to Value, pass it to
 * ValueChanged and then re-render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes.Components.AssetTypePropertyMetaData;

#nullable enable

public class StringList : ComponentBase
{
    #region members

    /// <summary>
    /// Pending text for the next entry, kept in sync with the TextInput through its Value and
    /// ValueChanged pair until Add appends it.
    /// </summary>
    private string? _addText;

    #endregion members

    #region parameters

    [Parameter]
    public string[] Value { get; set; } = [];

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public EventCallback<string[]> ValueChanged { get; set; }

    #endregion parameters

    #region rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Disabled drops the whole add row from the markup, whereas the delete links below are
        // still rendered and only hidden through Visible.
        if (!Disabled)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row mb-1");
            builder.OpenComponent<TextInput<string>>(2);
            builder.AddComponentParameter(3, "Value", _addText);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _addText = value));
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\r\n        ");
            builder.OpenComponent<Button>(6);
            builder.AddComponentParameter(7, "Class", "ml-2");
            builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, OnAddClick));
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(10, LocalizationHelper.Localize(this, "Add", null));
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Each loop pass reuses sequence numbers 12 to 19, and no key is set, so Blazor matches
        // list items by position.
        builder.OpenElement(11, "ul");
        foreach (var item in Value)
        {
            builder.OpenElement(12, "li");
            builder.AddContent(13, item);
            builder.AddMarkupContent(14, "\r\n            ");
            builder.OpenComponent<LinkButton>(15);
            builder.AddComponentParameter(16, "IconClass", "far fa-trash-alt fa-lg ml-2");
            builder.AddComponentParameter(17, "Title", LocalizationHelper.Localize(this, "Delete", null));
            // The lambda captures this pass's item, so each link deletes its own string.
            builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, () => OnDeleteClick(item)));
            builder.AddComponentParameter(19, "Visible", !Disabled);
            builder.CloseComponent();
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    #endregion rendering

    #region methods

    private void OnDeleteClick(string item)
    {
        // Removes every entry equal to item, so duplicates go together: deleting "a" from
        // ["a","b","a"] leaves ["b"].
        Value = Value.Where(x => x != item).ToArray();
        ValueChanged.InvokeAsync(Value);
        StateHasChanged();
    }

    private async Task OnAddClick()
    {
        // Builds a new array rather than changing the old one, so the parent receives a different
        // reference.
        Value = [.. Value, _addText!];

        // Empties the input so it shows blank on the next render.
        _addText = string.Empty;

        await ValueChanged.InvokeAsync(Value);
        StateHasChanged();
    }

    #endregion methods
}
