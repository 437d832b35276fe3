/*
 * Shows a searchable dropdown of the organization's accounts, in single or multiple selection
 * mode, whose item values are Azure object IDs. OnInitializedAsync fetches and sorts the accounts
 * once and turns them into items. BuildRenderTree then passes those items and the current
 * selection to DropdownSelector. Selection changes come back through the two handlers, which keep
 * a local copy and forward it to the parent, so the component works with or without two-way
 * binding.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Comparison;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity;

public class AzureSecurityGroupsSelector : ComponentBase
{
    [Parameter] public string? Id { get; set; }
    [Parameter] public ExchangeAccountOptions Options { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public bool Multiple { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public string? SelectedValue { get; set; }
    [Parameter] public EventCallback<string?> SelectedValueChanged { get; set; }
    [Parameter] public IReadOnlyList<string?> SelectedValues { get; set; } = [];
    [Parameter] public EventCallback<IReadOnlyList<string?>> SelectedValuesChanged { get; set; }

    [Inject] private IStringLocalizer<AzureSecurityGroupsSelector> L { get; set; } = null!;
    [Inject] private IExchangeAccountController Controller { get; set; } = null!;

    /// <summary>
    /// Starts empty so the renders that happen before loading finishes still have a non-null item
    /// list.
    /// </summary>
    private DropdownSelectorItem<string?>[] _items = [];
    private bool _isLoading = true;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed constants so Blazor's diff can match each parameter across
        // renders.
        builder.OpenComponent<DropdownSelector<string?>>(0);
        builder.AddComponentParameter(1, "Id", Id);
        builder.AddComponentParameter(2, "Class", "styled-as-input");
        builder.AddComponentParameter(3, "Items", (IReadOnlyList<DropdownSelectorItem<string?>>)_items);
        builder.AddComponentParameter(4, "Multiple", Multiple);
        builder.AddComponentParameter(5, "ShowSearch", true);
        builder.AddComponentParameter(6, "AllowClear", true);
        builder.AddComponentParameter(7, "HideCheckmarks", false);
        // True until the fetch ends, so the first render shows the dropdown's loading state.
        builder.AddComponentParameter(8, "IsLoading", _isLoading);
        builder.AddComponentParameter(9, "Disabled", Disabled);
        builder.AddComponentParameter(10, "SelectedValue", SelectedValue);
        builder.AddComponentParameter(11, "SelectedValueChanged",
            EventCallback.Factory.Create<string?>(this, OnSelectedValueChanged));
        builder.AddComponentParameter(12, "SelectedValues", SelectedValues);
        builder.AddComponentParameter(13, "SelectedValuesChanged",
            EventCallback.Factory.Create<IReadOnlyList<string?>>(this, OnSelectedValuesChanged));
        // The placeholder text depends on Multiple, and each mode reads a different localized key.
        builder.AddComponentParameter(14, "DefaultLabel",
            Multiple ? L["PlaceHolder.Multiple"].Value : L["PlaceHolder.One"].Value);
        builder.AddComponentParameter(15, "SearchPlaceholder", L["Search"].Value);
        builder.AddComponentParameter(16, "EmptyItemsText", L["NoGroups"].Value);
        builder.AddComponentParameter(17, "NoItemsText", L["NoMatchingGroups"].Value);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Items are loaded only here, once per component instance, so later changes to
            // OrgItemId or Options do not reload them.
            var accounts = (await Controller.GetAccounts(OrgItemId, Options)).ToArray();
            Array.Sort(accounts, new ExchangeAccountUiComparer());
            // Each item's value is AzureObjectId and its label is the display name plus the UPN in
            // parentheses. For example, DisplayName Sales with UPN sales-team gives "Sales
            // (sales-team)", while an empty UPN leaves "Sales " with a trailing space.
            _items = accounts
                .Select(x => new DropdownSelectorItem<string?>(x.AzureObjectId,
                    x.DisplayName + " " +
                    (string.IsNullOrEmpty(x.UserPrincipalName)
                        ? string.Empty
                        : "(" + x.UserPrincipalName + ")")))
                .ToArray();
        }
        finally
        {
            // Runs even when the fetch or sort throws, so the dropdown leaves its loading state.
            // The exception still propagates and _items stays empty.
            _isLoading = false;
        }

        await base.OnInitializedAsync();
    }

    private async Task OnSelectedValueChanged(string? value)
    {
        // Stores the value before notifying so the next render shows it even when no parent
        // handler is bound.
        SelectedValue = value;
        if (SelectedValueChanged.HasDelegate)
        {
            await SelectedValueChanged.InvokeAsync(value);
        }
    }

    private async Task OnSelectedValuesChanged(IReadOnlyList<string?> values)
    {
        SelectedValues = values;
        if (SelectedValuesChanged.HasDelegate)
        {
            await SelectedValuesChanged.InvokeAsync(values);
        }
    }
}
