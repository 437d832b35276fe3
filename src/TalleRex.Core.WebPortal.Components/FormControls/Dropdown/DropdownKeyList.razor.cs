/*
 * Lets a parent bind to a key projected from each item by KeyField rather than to the item itself.
 * An incoming SelectedKey selects the first DataSource item with an equal key; a pick runs the
 * base handler, then stores and reports that item's key.
 */
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.FormControls.Dropdown;


/// <summary>
/// A model for: Name: DropdownKeyList.razor  (Components -> FormControls -> DropdownKeyList)
/// </summary>
public class DropdownKeyList<TItem, TValue> : DropdownList<TItem>
{
    #region Fields, Properties and Indexers

    #region Parameters

    [Parameter]
    public Func<TItem, TValue>? KeyField { get; set; }


    [Parameter]
    public TValue? SelectedKey { get; set; }
    [Parameter]
    public EventCallback<TValue> SelectedKeyChanged { get; set; }

    #endregion

    #endregion
    #region Methods

    protected override void OnInitialized()
    {
        // No match, or a null DataSource, sets SelectedItem to default, so the placeholder shows.
        if (this.KeyField != null && this.SelectedKey != null)
            this.SelectedItem = DataSource != null ? DataSource.FirstOrDefault(x => this.KeyField(x)!.Equals(this.SelectedKey)) : default;
        base.OnInitialized();
    }

    protected override void OnParametersSet()
    {
        // Re-match the selected item whenever the key or the data source arrives or changes.
        if (this.KeyField != null && this.SelectedKey != null && DataSource != null)
            this.SelectedItem = DataSource.FirstOrDefault(x => this.KeyField(x)!.Equals(this.SelectedKey));
        base.OnParametersSet();
    }

    protected override async Task OnItemSelected(TItem item)
    {
        // SelectedItemChanged fires first; with KeyField x => x.Id, picking the item with Id 7
        // then raises SelectedKeyChanged(7).
        await base.OnItemSelected(item);
        if (this.KeyField != null)
        {
            this.SelectedKey = this.KeyField(item);
            await this.SelectedKeyChanged.InvokeAsync(this.SelectedKey);
        }
    }
    #endregion
}
