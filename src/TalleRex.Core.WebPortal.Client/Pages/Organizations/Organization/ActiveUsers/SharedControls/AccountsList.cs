/*
 * Keeps an editable list of accounts: names picked in an AccountsSelector are resolved to account
 * objects and merged in, and rows selected in the table can be removed. Each change is passed to
 * the parent through AccountsChanged before the table reloads. Pending additions and removals sit
 * in two fields and are cleared after each operation, so each add or remove acts only on the
 * latest selection.
 */
#nullable enable

using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Comparison;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public partial class AccountsList
{
    [Inject] private IconsService I { get; set; } = null!;
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public ExchangeAccountOptions Options { get; set; } = new();
    [Parameter] public List<ExchangeAccountUi> Accounts { get; set; } = [];
    [Parameter] public EventCallback<List<ExchangeAccountUi>> AccountsChanged { get; set; }
    [Parameter] public bool HideIfGridEmpty { get; set; }

    private ISimpleTable? _table;
    private AccountsSelector? _selector;
    private string[] _toBeAdded = [];
    private ExchangeAccountUi[] _toBeRemoved = [];

    public void RefreshTable()
    {
        _table?.Reload(true);
    }
    
    private async Task AddSelection()
    {
        // With no selector reference the lookup list is empty and nothing is added; pending names
        // a and b, with only a known to the selector, add just a.
        var allAccounts = _selector?.GetAllAccounts() ?? [];
        var newlySelected =
            _toBeAdded
                .Select(x => allAccounts.FirstOrDefault(a => a.AccountName == x))
                .Where(x => x != null)
                .Select(x => x!).ToList();
        // Union uses the default equality of ExchangeAccountUi, and the merged list is re-sorted
        // by DisplayName.
        Accounts = [..Accounts.Union(newlySelected).OrderBy(x => x.DisplayName)];
        if (AccountsChanged.HasDelegate)
        {
            await AccountsChanged.InvokeAsync(Accounts);
        }

        _toBeAdded = [];
        _table?.Reload(true);
    }
    
    private void OnTableSelectionChanged(ExchangeAccountUi[] selectedItems)
    {
        _toBeRemoved = selectedItems;
    }

    private async Task RemoveSelection()
    {
        // Removal matches through ExchangeAccountUiComparer rather than the default equality that
        // Union uses when adding.
        Accounts = Accounts.Where(x => !_toBeRemoved.Contains(x, new ExchangeAccountUiComparer())).ToList();
        if (AccountsChanged.HasDelegate)
        {
            await AccountsChanged.InvokeAsync(Accounts);
        }
        _toBeRemoved = [];
        _table?.Reload(true);
    }
}
