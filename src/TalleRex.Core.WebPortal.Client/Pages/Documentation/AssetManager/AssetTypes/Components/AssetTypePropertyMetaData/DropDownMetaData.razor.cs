/*
 * Edits the settings of a drop-down property as a table of items plus a checkbox for offering an
 * "other" option. The table's edits and the checkbox's toggles land in private fields, and every
 * change rebuilds a new value from both and reports it through the two-way binding callback. The
 * fields are seeded once, on initialization, from the incoming value.
 */
using TalleRex.Core.WebPortal.Dto.AssetManager;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;
using AntDesign;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes.Components.AssetTypePropertyMetaData;

public class DropDownMetaData : ComponentBase
{
    [Parameter]
    public bool Disabled { get; set; }


    [Parameter]
    public DropDownMetaDataUi Value { get; set; }

    [Parameter]
    public EventCallback<DropDownMetaDataUi> ValueChanged { get; set; }

    /// <summary>
    /// Checkbox state, kept apart from the table data so that either control can change alone and
    /// still produce a full value.
    /// </summary>
    private bool _isOtherOptionAvailable;
    /// <summary>
    /// Latest table contents, holding the items and metadata rows that go into each rebuilt value.
    /// </summary>
    private MetaDataTableUi _data;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed constants so that Blazor's diffing can match each frame
        // across renders.
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize(this, "Items", null));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(itemsBuilder =>
        {
            itemsBuilder.OpenComponent<MetaDataTable>(3);
            itemsBuilder.AddComponentParameter(4, "Value", Value);
            itemsBuilder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<MetaDataTableUi>(this, OnItemsChanged));
            itemsBuilder.AddComponentParameter(6, "Disabled", Disabled);
            itemsBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(7, "\r\n\r\n");
        builder.OpenComponent<FormGroup>(8);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(optionBuilder =>
        {
            optionBuilder.OpenComponent<CheckBox>(10);
            optionBuilder.AddComponentParameter(11, "Label", LocalizationHelper.Localize(this, "IsOtherOptionAvailable", null));
            optionBuilder.AddComponentParameter(12, "Checked", _isOtherOptionAvailable);
            optionBuilder.AddComponentParameter(13, "CheckedChanged", EventCallback.Factory.Create<bool>(this, OnIsOtherOptionAvailableChanged));
            optionBuilder.AddComponentParameter(14, "Disabled", Disabled);
            optionBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private async Task OnIsOtherOptionAvailableChanged(bool isOtherOptionAvailable)
    {
        _isOtherOptionAvailable = isOtherOptionAvailable;
        await OnValueChanged();
    }

    private async Task OnItemsChanged(MetaDataTableUi values)
    {
        _data = values;
        await OnValueChanged();
    }

    private async Task OnValueChanged()
    {
        // A new object replaces Value on each change, so the next render hands the table a fresh
        // instance.
        Value = new DropDownMetaDataUi { Items = _data.Items, MetaDataRows = _data.MetaDataRows, IsOtherOptionAvailable = _isOtherOptionAvailable};
        await ValueChanged.InvokeAsync(Value);
    }

    protected override void OnInitialized()
    {
        // Runs only once per component instance, so later changes to the Value parameter do not
        // reset these fields. A null Value starts with an empty table, so a rebuild never reads
        // from null.
        _data = Value != null ? Value : new MetaDataTableUi();
        _isOtherOptionAvailable = Value == null ? false : Value.IsOtherOptionAvailable;

        base.OnInitialized();
    }
}
