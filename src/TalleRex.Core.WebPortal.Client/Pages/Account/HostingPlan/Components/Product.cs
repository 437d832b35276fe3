/*
 * Blazor component that edits one product's fields and its price rows, building all of its markup
 * by hand in BuildRenderTree. On initialization it loads the category and tax-category dropdown
 * items. For addon products it also rebuilds the list of parent plans from the product's existing
 * price rows. The plans table's add and delete actions change that list and then copy price rows
 * in or detach them. The price-change handlers keep each row's per-interval price and total price
 * consistent with its Interval. Every edit is written straight into ProductModel and its nested
 * price and quantity-interval objects, and no save call is made in this component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.HostingPlan.Components
{
    /// <summary>
    /// Edits the ProductModel instance the parent passes in, changing it in place. IsAddon and
    /// IsDomain decide which sections and table columns are rendered.
    /// </summary>
    public class Product : ComponentBase
    {
        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it stays null until the addon plans
        /// section has rendered once; every Reload call below checks it first.
        /// </summary>
        private SimpleTable<ProductEditModel> _addonPricesTable;
        /// <summary>
        /// Plans attached to an addon product and the data source of the plans table; it stays null
        /// until GetAddonPlans or AddProductsCallback assigns it.
        /// </summary>
        private ProductEditModel[]? _selectedProducts;

        [Inject]
        public IEcommerceController EcommerceController { get; set; }

        [Inject]
        public IStringLocalizer<ProductPriceEditModel> ProductPriceLocalizer { get; set; }

        [Inject]
        public IStringLocalizer<ProductPriceQuantityIntervalEditModel> ProductPriceQuantityIntervalLocalizer { get; set; }

        [Parameter]
        public int? PlanId { get; set; }

        /// <summary>
        /// True only when editing an existing plan (PlanId above zero) and Action is "Import" in
        /// any letter case; in that case GetAddonPlans discards the loaded prices instead of
        /// rebuilding plans from them.
        /// </summary>
        private bool IsImport => PlanId is > 0 && string.Equals(Action, "Import", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Column count for the prices table's colspan rows: the static columns (Name, Interval, IntervalUnit,
        /// IntervalPrice, Price and the row-action column) plus IsAddon (ParentPlanName, PricingScheme, Disabled)
        /// and IsDomain (private domain interval price and price).
        /// </summary>
        private int PriceColumnCount =>
              6
            + (IsAddon ? 3 : 0)
            + (IsDomain ? 2 : 0);

        /// <summary>
        /// Defaults to an empty model, so Prices and the other fields can be read before the parent
        /// supplies one.
        /// </summary>
        [Parameter]
        public ProductEditModel ProductModel { get; set; } = new();

        /// <summary>
        /// Adds the domain transfer fee field and the two private-domain price columns, and allows
        /// private-domain tier prices for the Volume scheme.
        /// </summary>
        [Parameter]
        public bool IsDomain { get; set; }

        /// <summary>
        /// Turns on the plans table and the parent plan, pricing scheme and disabled columns, and
        /// makes a price row read-only unless its Custom flag is set.
        /// </summary>
        [Parameter]
        public bool IsAddon { get; set; }

        /// <summary>
        /// Passed to every controller call that is scoped to a user, and to the HTML editors.
        /// </summary>
        [Parameter]
        public int UserId { get; set; }

        [Parameter]
        public EventCallback<ProductEditModel> ProductModelChanged { get; set; }

        /// <summary>
        /// Only compared with "Import" in IsImport.
        /// </summary>
        [Parameter]
        public string Action { get; set; }

        /// <summary>
        /// Filled once by GetProductCategories and shared by the category dropdown.
        /// </summary>
        private DropdownSelectorItem<int?>[] _productCategories = Array.Empty<DropdownSelectorItem<int?>>();
        /// <summary>
        /// After initialization it always holds at least the "-" option, whether or not the tax
        /// service is enabled.
        /// </summary>
        private DropdownSelectorItem<string>[] _taxJarCategories = Array.Empty<DropdownSelectorItem<string>>();
        /// <summary>
        /// Plans picked in the selector but not yet added; AddProductsCallback empties it, which
        /// disables the add button again.
        /// </summary>
        private ProductDropDownModel[] _selProducts = Array.Empty<ProductDropDownModel>();
        /// <summary>
        /// Dropdown copy of _selectedProducts, rebuilt by BindSelectedProductDropDownItems; it
        /// supplies the parent-plan dropdown of custom rows and the default parent of new rows.
        /// </summary>
        private DropdownSelectorItem<int?>[] _selectedProductDropDownItems = Array.Empty<DropdownSelectorItem<int?>>();

        /// <summary>
        /// Seeds a first price row, then loads the dropdown data, and only then rebuilds addon
        /// plans, so every list is filled before the first full render that follows.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Initialize Prices if null (skip for addon products)
            if (ProductModel.Prices == null && !IsAddon)
            {
                // Gives a non-addon product one editable row; its ParentPlanId comes out null
                // because the plans dropdown is still empty at this point.
                AddPrice();
            }

            // The two loads are awaited one after the other; each writes only its own field, so
            // their order does not change the result.
            await GetProductCategories();
            await GetTaxJarCategories();
            if (IsAddon)
            {
                await GetAddonPlans();
            }
        }

        /// <summary>
        /// Data callback for the plans table; it returns _selectedProducts as it is, so after
        /// Reload the table shows whatever the add and delete callbacks last assigned.
        /// </summary>
        private async Task<ProductEditModel[]?> LoadAddonPricesData()
        {
            return await Task.FromResult(_selectedProducts);
        }

        /// <summary>
        /// Each row's parent plan comes from ParentPlanId, or else from looking up its
        /// ParentPriceId among the prices fetched for the rows' plans. Plans found among the user's
        /// admin products are used as they are and overwrite the row's ParentPlanName. Plans that
        /// are not found get a placeholder named from the row. When Prices is null nothing is
        /// fetched and _selectedProducts keeps its value.
        /// </summary>
        private async Task GetAddonPlans()
        {
            if (IsImport)
            {
                // Clearing Prices makes the block below skip, so an imported addon starts with no
                // rows and no attached plans.
                ProductModel.Prices = null;
            }

            if (ProductModel.Prices != null)
            {
                // Fetched once up front; the loop below searches this list in memory for each row.
                var userProducts = await EcommerceController.GetAdminProducts(UserId, false);
                var addonPlans = new List<ProductEditModel>();
                // Only rows that lack ParentPlanId but carry ParentPriceId need the lookup, so
                // only their PlanId values are fetched, each one once because of Distinct.
                var uniqueParentPlanIds = ProductModel.Prices
                    .Where(p => !p.ParentPlanId.HasValue && p.ParentPriceId.HasValue)
                    .Select(p => p.PlanId)
                    .Distinct()
                    .ToList();

                // Maps a price id to a fetched price, so a row's ParentPriceId can be turned into
                // a plan id; if two fetched prices share an id, the later one wins.
                var priceLookup = new Dictionary<int, ProductPriceEditModel>();
                foreach (var parentPlanId in uniqueParentPlanIds)
                {
                    foreach (var price in await EcommerceController.GetProductPrices(parentPlanId))
                    {
                        priceLookup[price.PriceId] = price;
                    }
                }

                foreach (var price in ProductModel.Prices)
                {
                    int parentPlanId;

                    // An explicit ParentPlanId takes priority, the price lookup is the fallback,
                    // and a row with neither is left out of the plan list.
                    if (price.ParentPlanId.HasValue)
                    {
                        parentPlanId = price.ParentPlanId.Value;
                    }
                    else if (price.ParentPriceId.HasValue && priceLookup.TryGetValue(price.ParentPriceId.Value, out var parentPrice))
                    {
                        parentPlanId = parentPrice.PlanId;
                    }
                    else
                    {
                        continue;
                    }

                    // A plan missing from the user's admin products cannot provide a name, so the
                    // row keeps the ParentPlanName it already has.
                    var product = userProducts.FirstOrDefault(x => x.PlanId == parentPlanId);
                    if (product is null)
                    {
                        // The All check adds each plan id once; for example, three rows under plan
                        // 12 give a single table entry.
                        if (addonPlans.All(x => x.PlanId != parentPlanId))
                        {
                            addonPlans.Add(new ProductEditModel {
                                PlanId = parentPlanId,
                                Name = price.ParentPlanName
                            });
                        }
                        continue;
                    }

                    // For known plans the stored row name is replaced by the product's current
                    // name.
                    price.ParentPlanName = product.Name;
                    if (addonPlans.All(x => x.PlanId != parentPlanId))
                    {
                        addonPlans.Add(product);
                    }
                }

                _selectedProducts = addonPlans.ToArray();
            }

            // Rebinding has to follow every change to _selectedProducts, because the dropdown
            // items are a separate array.
            BindSelectedProductDropDownItems();

            // When called from OnInitializedAsync the table has not rendered yet, so the reference
            // is null and Reload is skipped.
            if (_addonPricesTable is not null) {
                await _addonPricesTable.Reload(true);
            }
        }

        private async Task GetTaxJarCategories()
        {
            // When the service is disabled, the dropdowns offer only the "-" option.
            if (await EcommerceController.IsTaxJarEnabled())
            {
                var defaultOption = new[] { new DropdownSelectorItem<string>(string.Empty, "-") };

                // Null codes and names are replaced with empty strings, so each dropdown item gets
                // a non-null key and label.
                var taxJarCategories = (await EcommerceController.GetTaxJarCategories(UserId))
                    .Select(category => new DropdownSelectorItem<string>(category.ProductTaxCode ?? string.Empty, category.Name ?? string.Empty));

                // Union drops items that the item type treats as equal, and the list is then
                // sorted by label, so the "-" option's position follows the same ordering as the
                // rest.
                _taxJarCategories = defaultOption
                    .Union(taxJarCategories)
                    .OrderBy(item => item.Label)
                    .ToArray();
            }
            else
            {
                _taxJarCategories = new[] { new DropdownSelectorItem<string>(string.Empty, "-") };
            }
        }

        private async Task GetProductCategories()
        {
            var categories = await EcommerceController.GetProductCategoriesForDropDown(UserId);
            // Names are HTML-decoded for display; HtmlDecode returns null for null input, which
            // the ?? turns into an empty label.
            _productCategories = categories
                .Select(category => new DropdownSelectorItem<int?>(category.Id, WebUtility.HtmlDecode(category.Name) ?? string.Empty))
                .ToArray();
        }

        /// <summary>
        /// Removes the plans checked in the table. Price rows under those plans stay in Prices but
        /// lose their parent link: removing plan 12 turns every row with ParentPlanId 12 into a row
        /// with no parent plan. Nothing happens when no table row is selected.
        /// </summary>
        private async Task DeleteProductCallback()
        {
            // ToArray takes a snapshot of the selection before _selectedProducts and the table are
            // changed.
            var selectedItems = _addonPricesTable?.Selected.ToArray();
            if (selectedItems is not null && selectedItems.Any()) {
                // A plan is dropped when Contains finds it equal to one of the selected models; a
                // null list stays null.
                _selectedProducts = _selectedProducts?.Where(x => !selectedItems.Contains(x)).ToArray();
                BindSelectedProductDropDownItems();

                if (ProductModel.Prices?.Any() == true) {
                    // Ids of the plans just removed; rows whose ParentPlanId is in
                    // this set lose their parent id and name.
                    var selectedPlans = selectedItems.Select(y => y.PlanId).ToList();
                    // Rows that were linked only through ParentPriceId, with no ParentPlanId, are
                    // not touched here.
                    var priceItems = ProductModel.Prices.Where(price => price.ParentPlanId.HasValue
                        && selectedPlans.Contains(price.ParentPlanId.Value));
                    foreach (var priceItem in priceItems) {
                        // A Custom row whose name is cleared shows the parent-plan dropdown again
                        // in the prices table.
                        priceItem.ParentPlanId = null;
                        priceItem.ParentPlanName = null;
                    }
                }

                if (_addonPricesTable is not null) {
                    await _addonPricesTable.Reload(true);
                }
            }
        }

        /// <summary>
        /// Attaches the picked plans, then copies into Prices every price of every attached plan
        /// that is not yet present. Plans added earlier are fetched again too, so their newly added
        /// prices are picked up as well.
        /// </summary>
        private async Task AddProductsCallback()
        {
            if (_selProducts is not null)
            {
                // The new plan models carry only PlanId and Name; their prices are fetched in the
                // loop below.
                _selectedProducts = (_selectedProducts ?? Array.Empty<ProductEditModel>())
                    .Concat(_selProducts.Select(x => new ProductEditModel { PlanId = x.PlanId, Name = x.Name }))
                    .ToArray();
            }
            BindSelectedProductDropDownItems();

            // Works on a list copy, created even when Prices was null, and assigns it back at the
            // end, so Prices ends up as a new list.
            var resultPrices = ProductModel.Prices?.ToList() ?? new List<ProductPriceEditModel>();
            if (_selectedProducts is not null) {
                foreach (var item in _selectedProducts) {
                    // existing is a deferred query over resultPrices, so each Contains check also
                    // sees rows added earlier in this same call. For example, if rows with
                    // ParentPriceId 5 and 7 exist and the plan returns prices 5, 7 and 9, only
                    // price 9 is copied.
                    var existing = resultPrices.Select(x => x.ParentPriceId).Distinct();
                    // Stored on the plan model as well; the copied prices below are the same
                    // objects, now changed in place.
                    item.Prices = (await EcommerceController.GetProductPrices(item.PlanId)).ToList();
                    foreach (var priceItem in item.Prices.Where(price => !existing.Contains(price.PriceId))) {
                        // The fetched price becomes a row of this product. It records its source
                        // in ParentPlanId, ParentPlanName and ParentPriceId, moves to this
                        // product's PlanId (0 when PlanId is null), and gets PriceId 0 and Price
                        // 0, so the source price's id and amount are not carried over.
                        priceItem.ParentPlanId = item.PlanId;
                        priceItem.ParentPlanName = item.Name;
                        priceItem.ParentPriceId = priceItem.PriceId;
                        priceItem.PlanId = PlanId ?? default;
                        priceItem.PriceId = 0;
                        priceItem.Price = 0;
                        resultPrices.Add(priceItem);
                    }
                }
            }

            ProductModel.Prices = resultPrices;
            // Emptying the picks clears the selector and disables the add button on the next
            // render.
            _selProducts = Array.Empty<ProductDropDownModel>();

            if (_addonPricesTable is not null) {
                await _addonPricesTable.Reload(true);
            }
        }

        private void BindSelectedProductDropDownItems()
        {
            // Keys are plan ids and labels are plan names, with a null name shown as an empty
            // label; a null list gives an empty array, never null.
            _selectedProductDropDownItems = _selectedProducts?.Select(product => new DropdownSelectorItem<int?>(
                product.PlanId,
                product.Name ?? string.Empty
            )).ToArray() ?? Array.Empty<DropdownSelectorItem<int?>>();
        }

        /// <summary>
        /// Editing the per-interval price recomputes the total: an interval price of 10 with
        /// Interval 12 gives a Price of 120. A null input makes Price null as well.
        /// </summary>
        private void ProductIntervalPriceChanged(decimal? intervalPrice, ProductPriceEditModel item)
        {
            item.IntervalPrice = intervalPrice;
            item.Price = intervalPrice * item.Interval;
        }

        /// <summary>
        /// Editing the total recomputes the per-interval price: a Price of 120 with Interval 12
        /// gives 10. With Interval 0 the per-interval price is set to 0 instead of dividing.
        /// </summary>
        private void ProductPriceChanged(decimal? price, ProductPriceEditModel item)
        {
            item.Price = price;
            item.IntervalPrice = item.Interval != 0 ? price / item.Interval : 0;
        }

        /// <summary>
        /// Same rule as ProductIntervalPriceChanged, applied to the private-domain pair.
        /// </summary>
        private void ProductPrivateDomainIntervalPriceChanged(decimal? intervalPrice, ProductPriceEditModel item)
        {
            item.PrivateDomainIntervalPrice = intervalPrice;
            item.PrivateDomainPrice = intervalPrice * item.Interval;
        }

        /// <summary>
        /// Same rule as ProductPriceChanged, applied to the private-domain pair, including 0 for a
        /// zero Interval.
        /// </summary>
        private void ProductPrivateDomainPriceChanged(decimal? price, ProductPriceEditModel item)
        {
            item.PrivateDomainPrice = price;
            item.PrivateDomainIntervalPrice = item.Interval != 0 ? price / item.Interval : 0;
        }

        /// <summary>
        /// interval is the owning price row's Interval. Quantity-interval prices are not nullable,
        /// so a cleared input becomes 0; for example, 5 per interval with Interval 3 gives a Price
        /// of 15.
        /// </summary>
        private void QuantityIntervalIntervalPriceChanged(decimal? intervalPrice, int interval, ProductPriceQuantityIntervalEditModel quantityInterval)
        {
            quantityInterval.IntervalPrice = intervalPrice ?? 0;
            quantityInterval.Price = (intervalPrice ?? 0) * interval;
        }

        /// <summary>
        /// The ?? covers a null price and the check covers interval 0, so IntervalPrice is always
        /// assigned a number: 15 with interval 3 gives 5.
        /// </summary>
        private void QuantityIntervalPriceChanged(decimal? price, int interval, ProductPriceQuantityIntervalEditModel quantityInterval)
        {
            quantityInterval.Price = price ?? 0;
            quantityInterval.IntervalPrice = interval != 0 ? (price / interval) ?? 0 : decimal.Zero;
        }

        /// <summary>
        /// Unlike the regular tier prices, the private-domain pair stays nullable, so a cleared
        /// input leaves both values null.
        /// </summary>
        private void QuantityIntervalIntervalPrivateDomainPriceChanged(decimal? intervalPrice, int interval, ProductPriceQuantityIntervalEditModel quantityInterval)
        {
            quantityInterval.PrivateDomainIntervalPrice = intervalPrice;
            quantityInterval.PrivateDomainPrice = intervalPrice * interval;
        }

        /// <summary>
        /// A zero interval sets the per-interval value to 0 rather than dividing.
        /// </summary>
        private void QuantityIntervalPrivateDomainPriceChanged(decimal? price, int interval, ProductPriceQuantityIntervalEditModel quantityInterval)
        {
            quantityInterval.PrivateDomainPrice = price;
            quantityInterval.PrivateDomainIntervalPrice = interval != 0 ? price / interval : 0;
        }

        /// <summary>
        /// Custom is taken from IsAddon, so rows added by hand on an addon are editable and
        /// removable, with a parent-plan dropdown. The parent defaults to the first attached plan,
        /// or null when none is attached. A new row starts at one day, price 0, an empty name and
        /// unit pricing.
        /// </summary>
        private void AddPrice()
        {
            var item = new ProductPriceEditModel
            {
                Custom = IsAddon,
                ParentPlanId = _selectedProductDropDownItems.FirstOrDefault()?.Key,
                Interval = 1,
                IntervalUnit = PriceIntervalUnitUi.Day,
                Price = 0,
                Name = "",
                PricingScheme = PricingSchemeUi.UnitPricing
            };

            if (ProductModel.Prices != null)
            {
                ProductModel.Prices.Add(item);
            }
            else
            {
                ProductModel.Prices = new List<ProductPriceEditModel> { item };
            }
        }

        /// <summary>
        /// Rebuilds the list without the row, compared with !=; a null list stays null. Once the
        /// last row is removed, Prices is an empty list and the prices section, including its add
        /// button, is no longer rendered.
        /// </summary>
        private void RemovePrice(ProductPriceEditModel item)
        {
            ProductModel.Prices = ProductModel.Prices?.Where(x => x != item).ToList();
        }

        private void AddQuantityInterval(ProductPriceEditModel item)
        {
            if (item.QuantityIntervals != null)
            {
                item.QuantityIntervals.Add(new ProductPriceQuantityIntervalEditModel());
            }
            else
            {
                // Creates the list on first use with one empty interval.
                item.QuantityIntervals = new List<ProductPriceQuantityIntervalEditModel> { new() };
            }
        }

        /// <summary>
        /// Replaces the list with a filtered copy; nothing happens when the row has no intervals.
        /// </summary>
        private void RemoveQuantityInterval(ProductPriceEditModel item, ProductPriceQuantityIntervalEditModel quantityIntervalItem)
        {
            if (item.QuantityIntervals != null)
            {
                item.QuantityIntervals = item.QuantityIntervals.Where(x => x != quantityIntervalItem).ToList();
            }
        }

        /// <summary>
        /// A null interval is ignored. Otherwise the totals follow from the stored per-interval
        /// prices: an IntervalPrice of 10 with a new Interval of 6 gives a Price of 60. Each
        /// quantity interval's Price and PrivateDomainPrice are rescaled the same way, while all
        /// per-interval prices stay as they are.
        /// </summary>
        private void IntervalChanged(int? interval, ProductPriceEditModel item)
        {
            if (!interval.HasValue) return;

            item.Interval = interval.Value;
            item.Price = item.IntervalPrice * item.Interval;
            item.PrivateDomainPrice = item.PrivateDomainIntervalPrice * item.Interval;

            if (item.QuantityIntervals is null) return;

            foreach (var quantityIntervalItem in item.QuantityIntervals)
            {
                quantityIntervalItem.Price = quantityIntervalItem.IntervalPrice * item.Interval;
                quantityIntervalItem.PrivateDomainPrice = quantityIntervalItem.PrivateDomainIntervalPrice * item.Interval;
            }
        }

        /// <summary>
        /// Called while rendering; it recomputes IntervalPrice from Price and stores it on the row
        /// before returning it, so Price is the value that carries over between renders. A Price of
        /// 60 with Interval 6 shows 10.
        /// </summary>
        private decimal? GetIntervalPrice(ProductPriceEditModel item)
        {
            return item.IntervalPrice = item.Price / item.Interval;
        }

        /// <summary>
        /// Render-time counterpart of GetIntervalPrice for the private-domain pair; it also writes
        /// the result back to the row.
        /// </summary>
        private decimal? GetPrivateDomainIntervalPrice(ProductPriceEditModel item)
        {
            return item.PrivateDomainIntervalPrice = item.PrivateDomainPrice / item.Interval;
        }

        /// <summary>
        /// interval is the owning row's Interval; the quotient is written back to the tier before
        /// being shown.
        /// </summary>
        private decimal? GetQuantityIntervalIntervalPrice(ProductPriceQuantityIntervalEditModel item, int interval)
        {
            return item.IntervalPrice = item.Price / interval;
        }

        /// <summary>
        /// Writes the private-domain per-interval tier price back to the tier, like the method
        /// above.
        /// </summary>
        private decimal? GetQuantityIntervalPrivateDomainIntervalPrice(ProductPriceQuantityIntervalEditModel item, int interval)
        {
            return item.PrivateDomainIntervalPrice = item.PrivateDomainPrice / interval;
        }

        /// <summary>
        /// Switching to any scheme other than unit pricing adds one empty quantity interval when
        /// none exist, so the tier table has a row to edit. Switching back to unit pricing keeps
        /// the existing intervals.
        /// </summary>
        private void PricingSchemeChanged(PricingSchemeUi? pricingScheme, ProductPriceEditModel productPriceEditModel)
        {
            productPriceEditModel.PricingScheme = pricingScheme;

            if (pricingScheme != PricingSchemeUi.UnitPricing && productPriceEditModel.QuantityIntervals is null)
            {
                productPriceEditModel.QuantityIntervals = new List<ProductPriceQuantityIntervalEditModel>
                {
                    new()
                };
            }
        }

        /// <summary>
        /// Sequence numbers are fixed for each source position, and the Blazor diff relies on that,
        /// so any new frame needs its own unused number. Numbers skipped inside conditional blocks
        /// are allowed, and the gap 142–167 belongs to RenderAddonPlanActions.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "product-editor");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "product-options");
            builder.OpenComponent<CheckBoxFor<bool>>(6);
            builder.AddComponentParameter(7, "For", (Expression<Func<bool>>)(() => ProductModel.HideInMarketplace));
            builder.AddComponentParameter(8, "Value", ProductModel.HideInMarketplace);
            builder.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => ProductModel.HideInMarketplace = value));
            builder.CloseComponent();
            builder.OpenComponent<CheckBoxFor<bool>>(11);
            builder.AddComponentParameter(12, "For", (Expression<Func<bool>>)(() => ProductModel.Popular));
            builder.AddComponentParameter(13, "Value", ProductModel.Popular);
            builder.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => ProductModel.Popular = value));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "product-fields-grid");

            builder.OpenComponent<EditorWithLabelFor<string>>(19);
            builder.AddComponentParameter(20, "For", (Expression<Func<string>>)(() => ProductModel.Name));
            builder.AddAttribute(21, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<TextInput<string>>(22);
                content.AddComponentParameter(23, "Value", ProductModel.Name);
                content.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ProductModel.Name = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<int?>>(26);
            builder.AddComponentParameter(27, "For", (Expression<Func<int?>>)(() => ProductModel.CategoryId));
            builder.AddAttribute(28, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<DropdownSelector<int?>>(29);
                content.AddComponentParameter(30, "Items", _productCategories);
                content.AddComponentParameter(31, "DefaultLabel", LocalizationHelper.Localize(this, "SelectCategory"));
                content.AddComponentParameter(32, "AllowClear", true);
                content.AddComponentParameter(33, "Class", "styled-as-input");
                content.AddComponentParameter(34, "SelectedValue", ProductModel.CategoryId);
                content.AddComponentParameter(35, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, value => ProductModel.CategoryId = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "product-field-wide product-html-field");
            builder.OpenComponent<EditorWithLabelFor<string>>(40);
            builder.AddComponentParameter(41, "For", (Expression<Func<string>>)(() => ProductModel.Description));
            builder.AddAttribute(42, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<CustomizedHtmlEditor>(43);
                content.AddComponentParameter(44, "UserId", (int?)UserId);
                content.AddComponentParameter(45, "Value", ProductModel.Description);
                content.AddComponentParameter(46, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ProductModel.Description = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "product-field-wide product-html-field");
            builder.OpenComponent<EditorWithLabelFor<string>>(51);
            builder.AddComponentParameter(52, "For", (Expression<Func<string>>)(() => ProductModel.ProductInfo));
            builder.AddAttribute(53, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<CustomizedHtmlEditor>(54);
                content.AddComponentParameter(55, "UserId", (int?)UserId);
                content.AddComponentParameter(56, "Value", ProductModel.ProductInfo);
                content.AddComponentParameter(57, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ProductModel.ProductInfo = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "product-field-wide");
            builder.OpenComponent<EditorWithLabelFor<int>>(62);
            builder.AddComponentParameter(63, "For", (Expression<Func<int>>)(() => ProductModel.ImageId));
            builder.AddAttribute(64, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<ImageUploadExt>(65);
                content.AddComponentParameter(66, "FileId", ProductModel.ImageId);
                content.AddComponentParameter(67, "FileIdChanged", EventCallback.Factory.Create<int>(this, value => ProductModel.ImageId = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenComponent<EditorWithLabelFor<decimal?>>(69);
            builder.AddComponentParameter(70, "For", (Expression<Func<decimal?>>)(() => ProductModel.Cost));
            builder.AddAttribute(71, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<NumberInput<decimal?>>(72);
                content.AddComponentParameter(73, "Value", ProductModel.Cost);
                content.AddComponentParameter(74, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => ProductModel.Cost = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<decimal?>>(76);
            builder.AddComponentParameter(77, "For", (Expression<Func<decimal?>>)(() => ProductModel.SetupFee));
            builder.AddAttribute(78, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<NumberInput<decimal?>>(79);
                content.AddComponentParameter(80, "Value", ProductModel.SetupFee);
                content.AddComponentParameter(81, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => ProductModel.SetupFee = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            // The transfer fee field is emitted only for domain products; its numbers 82–87 are
            // not used anywhere else.
            if (IsDomain)
            {
                builder.OpenComponent<EditorWithLabelFor<decimal?>>(82);
                builder.AddComponentParameter(83, "For", (Expression<Func<decimal?>>)(() => ProductModel.DomainTransferFee));
                builder.AddAttribute(84, "ChildContent", new RenderFragment(content =>
                {
                    content.OpenComponent<NumberInput<decimal?>>(85);
                    content.AddComponentParameter(86, "Value", ProductModel.DomainTransferFee);
                    content.AddComponentParameter(87, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, value => ProductModel.DomainTransferFee = value));
                    content.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.OpenComponent<EditorWithLabelFor<string>>(88);
            builder.AddComponentParameter(89, "For", (Expression<Func<string>>)(() => ProductModel.TaxCategory));
            builder.AddAttribute(90, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<DropdownSelector<string>>(91);
                content.AddComponentParameter(92, "Items", _taxJarCategories);
                content.AddComponentParameter(93, "DefaultLabel", LocalizationHelper.Localize(this, "SelectTaxCategory"));
                content.AddComponentParameter(94, "Class", "styled-as-input");
                content.AddComponentParameter(95, "SelectedValue", ProductModel.TaxCategory);
                content.AddComponentParameter(96, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => ProductModel.TaxCategory = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<string>>(98);
            builder.AddComponentParameter(99, "For", (Expression<Func<string>>)(() => ProductModel.TaxCategorySetup));
            builder.AddAttribute(100, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<DropdownSelector<string>>(101);
                content.AddComponentParameter(102, "Items", _taxJarCategories);
                content.AddComponentParameter(103, "DefaultLabel", LocalizationHelper.Localize(this, "SelectTaxCategory"));
                content.AddComponentParameter(104, "Class", "styled-as-input");
                content.AddComponentParameter(105, "SelectedValue", ProductModel.TaxCategorySetup);
                content.AddComponentParameter(106, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => ProductModel.TaxCategorySetup = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<string>>(108);
            builder.AddComponentParameter(109, "For", (Expression<Func<string>>)(() => ProductModel.ConnectWiseProductId));
            builder.AddAttribute(110, "ChildContent", new RenderFragment(content =>
            {
                content.OpenComponent<TextInput<string>>(111);
                content.AddComponentParameter(112, "Value", ProductModel.ConnectWiseProductId);
                content.AddComponentParameter(113, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ProductModel.ConnectWiseProductId = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            // The plans table appears only for addon products; its rows are the plans in
            // _selectedProducts.
            if (IsAddon)
            {
                builder.OpenElement(114, "section");
                builder.AddAttribute(115, "class", "product-plans");
                builder.AddAttribute(116, "aria-labelledby", "product-plans-title");
                builder.OpenElement(118, "div");
                builder.AddAttribute(119, "class", "product-subsection-heading");
                builder.OpenElement(121, "h4");
                builder.AddAttribute(122, "id", "product-plans-title");
                builder.AddContent(124, LocalizationHelper.Localize(this, "Plans"));
                builder.CloseElement();
                builder.OpenElement(126, "p");
                builder.AddContent(128, LocalizationHelper.Localize(this, "PlansDescription"));
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(130, "div");
                builder.AddAttribute(131, "class", "product-table-frame");
                builder.OpenComponent<SimpleTable<ProductEditModel>>(133);
                builder.AddComponentParameter(134, "ShowInPanel", false);
                builder.AddComponentParameter(135, "Collapsable", false);
                builder.AddComponentParameter(136, "ShowPageSize", false);
                builder.AddComponentParameter(137, "ShowPager", false);
                builder.AddComponentParameter(138, "ShowColumnVisibility", false);
                builder.AddComponentParameter(139, "Selectable", true);
                // The table pulls its rows through this delegate, which is why the callbacks call
                // Reload after changing _selectedProducts.
                builder.AddComponentParameter(140, "Data", new Func<Task<ProductEditModel[]?>>(LoadAddonPricesData));
                // The actions bar is rendered by a separate method, so it runs each time the table
                // renders that fragment.
                builder.AddAttribute(141, "ActionsBar", new RenderFragment(RenderAddonPlanActions));
                builder.AddAttribute(168, "Columns", new RenderFragment(columns =>
                {
                    columns.OpenComponent<SimpleColumn<ProductEditModel>>(169);
                    columns.AddComponentParameter(170, "Field", (Expression<Func<ProductEditModel, object>>)(x => x.Name));
                    columns.CloseComponent();
                }));
                // Captures the table so the callbacks can read its selection and reload it.
                builder.AddComponentReferenceCapture(171, value => _addonPricesTable = (SimpleTable<ProductEditModel>)value);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            // The section needs at least one row; a null or empty Prices hides the table and its
            // add button.
            if (ProductModel.Prices is { Count: > 0 })
            {
                builder.OpenElement(172, "section");
                builder.AddAttribute(173, "class", "product-prices");
                builder.AddAttribute(174, "aria-labelledby", "product-prices-title");
                builder.OpenElement(176, "div");
                builder.AddAttribute(177, "class", "product-subsection-heading product-prices-heading");
                builder.OpenElement(179, "div");
                builder.OpenElement(181, "h4");
                builder.AddAttribute(182, "id", "product-prices-title");
                builder.AddContent(184, LocalizationHelper.Localize(this, "Prices"));
                builder.CloseElement();
                builder.OpenElement(186, "p");
                builder.AddContent(188, LocalizationHelper.Localize(this, "PricesDescription"));
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenComponent<Button>(190);
                builder.AddComponentParameter(191, "Style", ButtonStyle.Secondary);
                builder.AddComponentParameter(192, "IconClass", "brilalin-plus");
                builder.AddComponentParameter(193, "OnClick", EventCallback.Factory.Create(this, AddPrice));
                builder.AddAttribute(194, "ChildContent", new RenderFragment(content =>
                {
                    content.AddContent(195, LocalizationHelper.Localize(this, "AddPriceItem"));
                }));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(197, "div");
                builder.AddAttribute(198, "class", "product-table-scroll");
                builder.OpenElement(200, "table");
                builder.AddAttribute(201, "class", "product-prices-table");
                builder.OpenElement(203, "thead");
                builder.OpenElement(205, "tr");
                // Header cells are switched by the same IsAddon and IsDomain checks, in the same
                // order, as the body cells, and their count matches PriceColumnCount.
                if (IsAddon)
                {
                    builder.OpenElement(207, "th");
                    builder.AddContent(209, ProductPriceLocalizer["ParentPlanName"].Value);
                    builder.CloseElement();
                }
                builder.OpenElement(210, "th");
                builder.AddContent(212, ProductPriceLocalizer["Name"].Value);
                builder.CloseElement();
                builder.OpenElement(214, "th");
                builder.AddContent(216, ProductPriceLocalizer["Interval"].Value);
                builder.CloseElement();
                builder.OpenElement(218, "th");
                builder.AddContent(220, ProductPriceLocalizer["IntervalUnit"].Value);
                builder.CloseElement();
                if (IsAddon)
                {
                    builder.OpenElement(221, "th");
                    builder.AddContent(223, ProductPriceLocalizer["PricingScheme"].Value);
                    builder.CloseElement();
                }
                builder.OpenElement(224, "th");
                builder.AddContent(226, ProductPriceLocalizer["IntervalPrice"].Value);
                builder.CloseElement();
                builder.OpenElement(228, "th");
                builder.AddContent(230, ProductPriceLocalizer["Price"].Value);
                builder.CloseElement();
                if (IsDomain)
                {
                    builder.OpenElement(231, "th");
                    builder.AddContent(233, ProductPriceLocalizer["PrivateDomainIntervalPrice"].Value);
                    builder.CloseElement();
                    builder.OpenElement(235, "th");
                    builder.AddContent(237, ProductPriceLocalizer["PrivateDomainPrice"].Value);
                    builder.CloseElement();
                }
                if (IsAddon)
                {
                    builder.OpenElement(238, "th");
                    builder.AddContent(240, ProductPriceLocalizer["Disabled"].Value);
                    builder.CloseElement();
                }
                // Empty header for the per-row delete button column.
                builder.AddMarkupContent(241, "<th></th>");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(243, "tbody");
                // Rows are emitted in a loop with the same sequence numbers and no key, so the
                // diff matches rows by position; each lambda captures its own item.
                foreach (var item in ProductModel.Prices)
                {
                    builder.OpenElement(245, "tr");
                    builder.AddAttribute(246, "class", "align-top");
                    if (IsAddon)
                    {
                        builder.OpenElement(248, "td");
                        builder.AddAttribute(249, "class", "align-middle");
                        // A known parent plan is shown as text. A custom row with no plan name
                        // gets a dropdown, so a custom row can show both only when the name is
                        // empty.
                        if (!string.IsNullOrEmpty(item.ParentPlanName))
                        {
                            builder.AddContent(251, item.ParentPlanName);
                        }
                        if (item.Custom && string.IsNullOrEmpty(item.ParentPlanName))
                        {
                            builder.OpenComponent<DropdownSelector<int?>>(252);
                            builder.AddComponentParameter(253, "Items", _selectedProductDropDownItems);
                            builder.AddComponentParameter(254, "DefaultLabel", LocalizationHelper.Localize(this, "SelectPlan"));
                            builder.AddComponentParameter(255, "Class", "styled-as-input");
                            builder.AddComponentParameter(256, "SelectedValue", item.ParentPlanId);
                            builder.AddComponentParameter(257, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, value => item.ParentPlanId = value));
                            builder.CloseComponent();
                        }
                        builder.CloseElement();
                    }

                    builder.OpenElement(258, "td");
                    builder.OpenComponent<EditorWithValidatiorFor<string>>(260);
                    builder.AddComponentParameter(261, "For", (Expression<Func<string>>)(() => item.Name));
                    builder.AddAttribute(262, "ChildContent", new RenderFragment(content =>
                    {
                        content.OpenComponent<TextInput<string>>(263);
                        // Rows copied from a parent plan on an addon keep their name unless Custom
                        // is set.
                        content.AddComponentParameter(264, "Disabled", IsAddon && !item.Custom);
                        content.AddComponentParameter(265, "Value", item.Name);
                        content.AddComponentParameter(266, "ValueChanged", EventCallback.Factory.Create<string>(this, value => item.Name = value));
                        content.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.OpenElement(268, "td");
                    builder.OpenComponent<EditorWithValidatiorFor<int>>(270);
                    builder.AddComponentParameter(271, "For", (Expression<Func<int>>)(() => item.Interval));
                    builder.AddAttribute(272, "ChildContent", new RenderFragment(content =>
                    {
                        content.OpenComponent<NumberInput<int>>(273);
                        content.AddComponentParameter(274, "Value", item.Interval);
                        content.AddComponentParameter(275, "ValueChanged", EventCallback.Factory.Create<int>(this, interval => IntervalChanged(interval, item)));
                        content.AddComponentParameter(276, "Min", 1);
                        // Interval and unit are locked for non-custom addon rows and for any row
                        // with a nonzero PriceId; Min is set to 1.
                        content.AddComponentParameter(277, "Disabled", IsAddon && !item.Custom || item.PriceId != 0);
                        content.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.OpenElement(279, "td");
                    builder.OpenComponent<EnumDropdownSelector<PriceIntervalUnitUi>>(281);
                    builder.AddComponentParameter(282, "Disabled", IsAddon && !item.Custom || item.PriceId != 0);
                    builder.AddComponentParameter(283, "HideCheckmarks", false);
                    builder.AddComponentParameter(284, "Class", "styled-as-input");
                    builder.AddComponentParameter(285, "Value", item.IntervalUnit);
                    builder.AddComponentParameter(286, "ValueChanged", EventCallback.Factory.Create<PriceIntervalUnitUi?>(this, value => item.IntervalUnit = value));
                    builder.CloseComponent();
                    builder.CloseElement();

                    if (IsAddon)
                    {
                        builder.OpenElement(287, "td");
                        builder.OpenComponent<EnumDropdownSelector<PricingSchemeUi>>(289);
                        builder.AddComponentParameter(290, "Value", item.PricingScheme);
                        builder.AddComponentParameter(291, "ValueChanged", EventCallback.Factory.Create<PricingSchemeUi?>(this, x => PricingSchemeChanged(x, item)));
                        builder.AddComponentParameter(292, "HideCheckmarks", false);
                        builder.AddComponentParameter(293, "Class", "styled-as-input");
                        builder.CloseComponent();
                        builder.CloseElement();
                    }

                    builder.OpenElement(294, "td");
                    // For tiered schemes the cell is still emitted, empty, so the row keeps the
                    // same number of columns as the header.
                    if (item.PricingScheme == PricingSchemeUi.UnitPricing)
                    {
                        builder.OpenComponent<EditorWithValidatiorFor<decimal?>>(296);
                        builder.AddComponentParameter(297, "For", (Expression<Func<decimal?>>)(() => item.IntervalPrice));
                        builder.AddAttribute(298, "ChildContent", new RenderFragment(content =>
                        {
                            content.OpenComponent<NumberInput<decimal?>>(299);
                            content.AddComponentParameter(300, "Value", GetIntervalPrice(item));
                            content.AddComponentParameter(301, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, intervalPrice => ProductIntervalPriceChanged(intervalPrice, item)));
                            content.CloseComponent();
                        }));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();

                    builder.OpenElement(303, "td");
                    if (item.PricingScheme == PricingSchemeUi.UnitPricing)
                    {
                        builder.OpenComponent<EditorWithValidatiorFor<decimal?>>(305);
                        builder.AddComponentParameter(306, "For", (Expression<Func<decimal?>>)(() => item.Price));
                        builder.AddAttribute(307, "ChildContent", new RenderFragment(content =>
                        {
                            content.OpenComponent<NumberInput<decimal?>>(308);
                            content.AddComponentParameter(309, "Value", item.Price);
                            content.AddComponentParameter(310, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, price => ProductPriceChanged(price, item)));
                            content.CloseComponent();
                        }));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();

                    if (IsDomain)
                    {
                        builder.OpenElement(311, "td");
                        if (item.PricingScheme == PricingSchemeUi.UnitPricing)
                        {
                            builder.OpenComponent<EditorWithValidatiorFor<decimal?>>(313);
                            builder.AddComponentParameter(314, "For", (Expression<Func<decimal?>>)(() => item.PrivateDomainIntervalPrice));
                            builder.AddAttribute(315, "ChildContent", new RenderFragment(content =>
                            {
                                content.OpenComponent<NumberInput<decimal?>>(316);
                                content.AddComponentParameter(317, "Value", GetPrivateDomainIntervalPrice(item));
                                content.AddComponentParameter(318, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, intervalPrice => ProductPrivateDomainIntervalPriceChanged(intervalPrice, item)));
                                content.CloseComponent();
                            }));
                            builder.CloseComponent();
                        }
                        builder.CloseElement();

                        builder.OpenElement(320, "td");
                        if (item.PricingScheme == PricingSchemeUi.UnitPricing)
                        {
                            builder.OpenComponent<EditorWithValidatiorFor<decimal?>>(322);
                            builder.AddComponentParameter(323, "For", (Expression<Func<decimal?>>)(() => item.PrivateDomainPrice));
                            builder.AddAttribute(324, "ChildContent", new RenderFragment(content =>
                            {
                                content.OpenComponent<NumberInput<decimal?>>(325);
                                content.AddComponentParameter(326, "Value", item.PrivateDomainPrice);
                                content.AddComponentParameter(327, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, price => ProductPrivateDomainPriceChanged(price, item)));
                                content.CloseComponent();
                            }));
                            builder.CloseComponent();
                        }
                        builder.CloseElement();
                    }

                    // The disabled checkbox appears only on rows that are not custom; custom rows
                    // get an empty cell instead.
                    if (IsAddon)
                    {
                        builder.OpenElement(328, "td");
                        builder.AddAttribute(329, "class", "align-middle");
                        if (!item.Custom)
                        {
                            builder.OpenComponent<CheckBox>(331);
                            builder.AddComponentParameter(332, "Checked", item.Disabled);
                            builder.AddComponentParameter(333, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => item.Disabled = value));
                            builder.CloseComponent();
                        }
                        builder.CloseElement();
                    }

                    builder.OpenElement(334, "td");
                    // The delete button appears on every row of a non-addon product, but only on
                    // custom rows of an addon.
                    if (!IsAddon || item.Custom)
                    {
                        builder.OpenComponent<Button>(336);
                        builder.AddComponentParameter(337, "Style", ButtonStyle.Icon);
                        builder.AddComponentParameter(338, "IconClass", "brilalin-delete");
                        builder.AddComponentParameter(339, "OnClick", EventCallback.Factory.Create(this, () => RemovePrice(item)));
                        builder.AddComponentParameter(340, "Title", LocalizationHelper.Localize(this, "DeletePrice"));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                    builder.CloseElement();

                    // Tiered schemes get an extra row under the price row, spanning
                    // PriceColumnCount columns, which holds the tier table and its add button.
                    if (item.PricingScheme != PricingSchemeUi.UnitPricing)
                    {
                        builder.OpenElement(341, "tr");
                        builder.OpenElement(343, "td");
                        builder.AddAttribute(344, "colspan", PriceColumnCount);
                        builder.AddAttribute(345, "class", "text-right");
                        // The tier table is shown only when intervals exist, while the add button
                        // below is always shown, so an emptied list can be refilled.
                        if (item.QuantityIntervals is { Count: > 0 })
                        {
                            // Private-domain tier prices are shown only for the Volume scheme on
                            // domain products.
                            var showPrivateDomainPrices = item.PricingScheme == PricingSchemeUi.Volume && IsDomain;

                            builder.OpenElement(347, "div");
                            builder.AddAttribute(348, "class", "quantity-intervals");
                            builder.OpenElement(350, "table");
                            builder.AddAttribute(351, "class", "quantity-intervals-table");
                            builder.OpenElement(353, "thead");
                            builder.OpenElement(355, "tr");
                            builder.OpenElement(357, "th");
                            builder.AddContent(359, ProductPriceQuantityIntervalLocalizer["StartingQuantity"].Value);
                            builder.CloseElement();
                            builder.OpenElement(361, "th");
                            builder.AddContent(363, ProductPriceQuantityIntervalLocalizer["EndingQuantity"].Value);
                            builder.CloseElement();
                            builder.OpenElement(365, "th");
                            builder.AddContent(367, ProductPriceQuantityIntervalLocalizer["IntervalPrice"].Value);
                            builder.CloseElement();
                            builder.OpenElement(369, "th");
                            builder.AddContent(371, ProductPriceQuantityIntervalLocalizer["Price"].Value);
                            builder.CloseElement();
                            // The header cell is emitted even when empty, so the tier table keeps
                            // six columns plus the delete column.
                            builder.OpenElement(373, "th");
                            if (showPrivateDomainPrices)
                            {
                                builder.AddContent(375, ProductPriceQuantityIntervalLocalizer["PrivateDomainIntervalPrice"].Value);
                            }
                            builder.CloseElement();
                            builder.OpenElement(377, "th");
                            if (showPrivateDomainPrices)
                            {
                                builder.AddContent(379, ProductPriceQuantityIntervalLocalizer["PrivateDomainPrice"].Value);
                            }
                            builder.CloseElement();
                            builder.AddMarkupContent(380, "<th></th>");
                            builder.CloseElement();
                            builder.CloseElement();

                            builder.OpenElement(382, "tbody");
                            foreach (var quantityInterval in item.QuantityIntervals)
                            {
                                builder.OpenElement(384, "tr");
                                builder.AddAttribute(385, "class", "align-top");

                                builder.OpenElement(387, "td");
                                builder.OpenComponent<EditorWithValidatiorFor<int>>(389);
                                builder.AddComponentParameter(390, "For", (Expression<Func<int>>)(() => quantityInterval.StartingQuantity));
                                builder.AddAttribute(391, "ChildContent", new RenderFragment(content =>
                                {
                                    content.OpenComponent<NumberInput<int>>(392);
                                    content.AddComponentParameter(393, "Min", 1);
                                    content.AddComponentParameter(394, "Value", quantityInterval.StartingQuantity);
                                    content.AddComponentParameter(395, "ValueChanged", EventCallback.Factory.Create<int>(this, value => quantityInterval.StartingQuantity = value));
                                    content.CloseComponent();
                                }));
                                builder.CloseComponent();
                                builder.CloseElement();

                                builder.OpenElement(397, "td");
                                builder.OpenComponent<EditorWithValidatiorFor<int>>(399);
                                builder.AddComponentParameter(400, "For", (Expression<Func<int>>)(() => quantityInterval.EndingQuantity));
                                builder.AddAttribute(401, "ChildContent", new RenderFragment(content =>
                                {
                                    content.OpenComponent<NumberInput<int>>(402);
                                    content.AddComponentParameter(403, "Min", 1);
                                    content.AddComponentParameter(404, "Value", quantityInterval.EndingQuantity);
                                    content.AddComponentParameter(405, "ValueChanged", EventCallback.Factory.Create<int>(this, value => quantityInterval.EndingQuantity = value));
                                    content.CloseComponent();
                                }));
                                builder.CloseComponent();
                                builder.CloseElement();

                                builder.OpenElement(407, "td");
                                builder.OpenComponent<EditorWithValidatiorFor<decimal>>(409);
                                builder.AddComponentParameter(410, "For", (Expression<Func<decimal>>)(() => quantityInterval.IntervalPrice));
                                builder.AddAttribute(411, "ChildContent", new RenderFragment(content =>
                                {
                                    content.OpenComponent<NumberInput<decimal?>>(412);
                                    // Tier prices are scaled by the owning row's current Interval,
                                    // read when this row renders.
                                    content.AddComponentParameter(413, "Value", GetQuantityIntervalIntervalPrice(quantityInterval, item.Interval));
                                    content.AddComponentParameter(414, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, intervalPrice => QuantityIntervalIntervalPriceChanged(intervalPrice, item.Interval, quantityInterval)));
                                    content.CloseComponent();
                                }));
                                builder.CloseComponent();
                                builder.CloseElement();

                                builder.OpenElement(416, "td");
                                builder.OpenComponent<EditorWithValidatiorFor<decimal>>(418);
                                builder.AddComponentParameter(419, "For", (Expression<Func<decimal>>)(() => quantityInterval.Price));
                                builder.AddAttribute(420, "ChildContent", new RenderFragment(content =>
                                {
                                    content.OpenComponent<NumberInput<decimal>>(421);
                                    content.AddComponentParameter(422, "Value", quantityInterval.Price);
                                    content.AddComponentParameter(423, "ValueChanged", EventCallback.Factory.Create<decimal>(this, price => QuantityIntervalPriceChanged(price, item.Interval, quantityInterval)));
                                    content.CloseComponent();
                                }));
                                builder.CloseComponent();
                                builder.CloseElement();

                                builder.OpenElement(425, "td");
                                if (showPrivateDomainPrices)
                                {
                                    builder.OpenComponent<EditorWithValidatiorFor<decimal?>>(427);
                                    builder.AddComponentParameter(428, "For", (Expression<Func<decimal?>>)(() => quantityInterval.PrivateDomainIntervalPrice));
                                    builder.AddAttribute(429, "ChildContent", new RenderFragment(content =>
                                    {
                                        content.OpenComponent<NumberInput<decimal?>>(430);
                                        content.AddComponentParameter(431, "Value", GetQuantityIntervalPrivateDomainIntervalPrice(quantityInterval, item.Interval));
                                        content.AddComponentParameter(432, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, intervalPrice => QuantityIntervalIntervalPrivateDomainPriceChanged(intervalPrice, item.Interval, quantityInterval)));
                                        content.CloseComponent();
                                    }));
                                    builder.CloseComponent();
                                }
                                builder.CloseElement();

                                builder.OpenElement(434, "td");
                                if (showPrivateDomainPrices)
                                {
                                    builder.OpenComponent<EditorWithValidatiorFor<decimal?>>(436);
                                    builder.AddComponentParameter(437, "For", (Expression<Func<decimal?>>)(() => quantityInterval.PrivateDomainPrice));
                                    builder.AddAttribute(438, "ChildContent", new RenderFragment(content =>
                                    {
                                        content.OpenComponent<NumberInput<decimal?>>(439);
                                        content.AddComponentParameter(440, "Value", quantityInterval.PrivateDomainPrice);
                                        content.AddComponentParameter(441, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, price => QuantityIntervalPrivateDomainPriceChanged(price, item.Interval, quantityInterval)));
                                        content.CloseComponent();
                                    }));
                                    builder.CloseComponent();
                                }
                                builder.CloseElement();

                                builder.OpenElement(443, "td");
                                builder.OpenComponent<Button>(445);
                                builder.AddComponentParameter(446, "Style", ButtonStyle.Icon);
                                builder.AddComponentParameter(447, "IconClass", "brilalin-delete");
                                builder.AddComponentParameter(448, "OnClick", EventCallback.Factory.Create(this, () => RemoveQuantityInterval(item, quantityInterval)));
                                builder.AddComponentParameter(449, "Title", LocalizationHelper.Localize(this, "DeleteQuantityInterval"));
                                builder.CloseComponent();
                                builder.CloseElement();
                                builder.CloseElement();
                            }
                            builder.CloseElement();
                            builder.CloseElement();
                            builder.CloseElement();
                        }
                        // Calls AddQuantityInterval for this row; it is emitted after the tier
                        // table, inside the same spanning cell.
                        builder.OpenComponent<Button>(450);
                        builder.AddComponentParameter(451, "Style", ButtonStyle.Secondary);
                        builder.AddComponentParameter(452, "IconClass", "brilalin-plus");
                        builder.AddComponentParameter(453, "Class", "quantity-interval-add");
                        builder.AddComponentParameter(454, "OnClick", EventCallback.Factory.Create(this, () => AddQuantityInterval(item)));
                        builder.AddAttribute(455, "ChildContent", new RenderFragment(content =>
                        {
                            content.AddContent(456, LocalizationHelper.Localize(this, "AddQuantityInterval"));
                        }));
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Actions bar inside the plans table, using sequence numbers 142–167 from the gap left in
        /// BuildRenderTree. The ids of the plans already attached are passed as DisabledProducts.
        /// </summary>
        private void RenderAddonPlanActions(RenderTreeBuilder builder)
        {
            builder.OpenElement(142, "div");
            builder.AddAttribute(143, "class", "product-plan-actions");
            builder.OpenComponent<ProductSelector>(145);
            builder.AddComponentParameter(146, "UserId", UserId);
            builder.AddComponentParameter(147, "DisabledProducts", _selectedProducts?.Select(x => x.PlanId).ToArray());
            builder.AddComponentParameter(148, "Multiple", true);
            builder.AddComponentParameter(149, "Class", "selector");
            builder.AddComponentParameter(150, "Products", _selProducts);
            // Picks are only stored here; they are attached when the add button runs
            // AddProductsCallback.
            builder.AddComponentParameter(151, "ProductsChanged", EventCallback.Factory.Create<ProductDropDownModel[]>(this, value => _selProducts = value));
            builder.CloseComponent();

            builder.OpenComponent<Button>(153);
            builder.AddComponentParameter(154, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(155, "IconClass", "brilalin-plus");
            // The add button stays disabled while nothing is picked.
            builder.AddComponentParameter(156, "Disabled", _selProducts == null || !_selProducts.Any());
            builder.AddComponentParameter(157, "OnClick", EventCallback.Factory.Create(this, AddProductsCallback));
            builder.AddAttribute(158, "ChildContent", new RenderFragment(content =>
            {
                content.AddContent(159, LocalizationHelper.Localize(this, "AddProduct"));
            }));
            builder.CloseComponent();

            builder.OpenComponent<Button>(161);
            builder.AddComponentParameter(162, "Style", ButtonStyle.Icon);
            builder.AddComponentParameter(163, "IconClass", "brilalin-delete");
            // The delete button stays disabled until the table exists and has a selection, as read
            // when this fragment renders.
            builder.AddComponentParameter(164, "Disabled", _addonPricesTable == null || !_addonPricesTable.Selected.Any());
            builder.AddComponentParameter(165, "OnClick", EventCallback.Factory.Create(this, DeleteProductCallback));
            builder.AddAttribute(166, "ChildContent", new RenderFragment(content =>
            {
                content.AddContent(167, LocalizationHelper.Localize(this, "DeleteProduct"));
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
}

}
