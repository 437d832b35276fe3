/*
 * Lists a user's active assets as dropdown options and keeps the selected ids in step with a bound
 * array of Select2Item values. LoadAsync fetches the assets, optionally filters them by type,
 * builds the items, then copies the bound selection into SelectedValues. OnParametersSet repeats
 * that copy whenever the parent passes new parameters. When the user applies a selection, the
 * chosen ids are turned back into Select2Item entries, labelled from the loaded items, and
 * reported through SelectedItemsChanged.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;

public class AssetsSelector : DropdownSelectorBase<int>
{
    [Inject]
    protected IAssetManagerAssetsController AssetManagerAssetsController { get; set; } = null!;

    [Parameter]
    public int? UserId { get; set; }

    [Parameter]
    public int[]? AssetTypes { get; set; }

    [Parameter]
    public Select2Item[] SelectedItems { get; set; } = [];

    [Parameter]
    public EventCallback<Select2Item[]> SelectedItemsChanged { get; set; }

    protected override bool ShowSpinnerWhileLoading => true;

    protected override string ResolveCssClass()
    {
        return Class ?? string.Empty;
    }

    protected override async Task LoadAsync()
    {
        // Without a user there is nothing to fetch, so the list is emptied and the selection sync
        // is skipped.
        if (!UserId.HasValue)
        {
            Items = [];
            return;
        }

        var assets = await AssetManagerAssetsController.GetAssets(UserId.Value, AssetState.Active);

        if (AssetTypes is not null)
        {
            // An asset with no type id is compared as 0, so it is kept only if AssetTypes contains
            // 0. An empty AssetTypes array drops every asset, while a null one keeps them all.
            assets = [.. assets.Where(x => AssetTypes.Contains(x.AssetTypeId ?? 0))];
        }

        Items =
        [
            .. assets.Select(a =>
                new DropdownSelectorItem<int>(a.Id, a.Name)
            )
        ];

        // Sincroniza SelectedValues a partir de SelectedItems (para que el ICU visible refleje la selección)
        SyncFromSelectedItems();
    }

    protected override void OnParametersSet()
    {
        SyncFromSelectedItems();
    }

    private void SyncFromSelectedItems()
    {
        // The sync runs only when the parent binds SelectedItemsChanged; otherwise SelectedValues
        // is left to the base selector.
        if (!SelectedItemsChanged.HasDelegate) return;

        // Each Value must be an integer string, since int.Parse throws on anything else.
        var ids = SelectedItems
            .Select(i => int.Parse(i.Value))
            .ToArray();

        // Comparing first avoids replacing SelectedValues with an equal array. Order matters, so
        // ids [2,1] against [1,2] still reassign.
        if (!ids.SequenceEqual(SelectedValues))
            SelectedValues = ids;
    }

    protected override Task OnSelectionAppliedAsync(int[] values)
    {
        return SelectedItemsChanged.InvokeAsync(BuildSelectedItems(values));
    }

    private Select2Item[] BuildSelectedItems(int[] ids) =>
        [.. ids.Select(id =>
            {
                // An id missing from the loaded items falls back to its number as text, so 7 is
                // labelled "7".
                var label = Items?.FirstOrDefault(x => x.Key == id)?.Label ?? id.ToString();

                return new Select2Item
                {
                    Value = id.ToString(),
                    Text = label
                };
            })];
}
