using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.HostingPlan.Components;

/// <summary>
/// Multi selector that lists all hosting plans and lets the user choose which
/// ones are associated to a hosting add-on.
/// </summary>
public class ProductSelector : DropdownSelectorBase<int>
{
    private ProductDropDownModel[] _products = [];

    [Inject]
    public IEcommerceController EcommerceController { get; set; } = default!;

    [Parameter]
    public int UserId { get; set; }

    /// <summary>
    /// Selected product plans bound to the field editor context.
    /// </summary>
    [Parameter]
    public ProductDropDownModel[] Products
    {
        // The getter filters the loaded plan list, so it returns only selected plans that
        // LoadAsync has fetched; before loading completes it is empty even when values were bound.
        get => [.. _products.Where(product => SelectedValues.Contains(product.PlanId))];
        // A null assignment clears the selection rather than throwing.
        set => SelectedValues = value?.Select(product => product.PlanId).ToArray() ?? [];
    }

    /// <summary>
    /// Product plans currently disabled because they are used in another hosting add-on.
    /// </summary>
    [Parameter]
    public int[] DisabledProducts { get; set; }

    [Parameter]
    public EventCallback<ProductDropDownModel[]> ProductsChanged { get; set; }

    protected override bool ShowSpinnerWhileLoading => true;

    protected override bool ShowSearch => true;

    protected override async Task LoadAsync()
    {
        // Items are rebuilt here as well as in OnParametersSet, because parameters can arrive
        // before the plan list has loaded.
        _products = await EcommerceController.GetAdminProductsDropDown(UserId, false, null);
        ApplyItems();
    }

    protected override void OnParametersSet()
    {
        // Runs on every parameter change so a new DisabledProducts array regreys plans without
        // reloading them.
        ApplyItems();
        base.OnParametersSet();
    }

    protected override Task OnSelectionAppliedAsync(int[] values) =>
        ProductsChanged.InvokeAsync([.. _products.Where(product => values.Contains(product.PlanId))]);

    private void ApplyItems()
    {
        // A null DisabledProducts means no plan is greyed out.
        var disabledIds = DisabledProducts?.ToHashSet() ?? [];
        Items = [.. _products.Select(product => new DropdownSelectorItem<int>(
            product.PlanId,
            product.Name ?? string.Empty,
            disabledIds.Contains(product.PlanId)))];
    }
}
