/*
 * Blazor component logic that keeps an editable list of Exchange accounts, adding accounts picked
 * in an accounts selector and removing rows checked in a table. Each change replaces the Accounts
 * array, passes it to the parent through AccountsChanged when a handler is bound, and reloads the
 * table. The selector and table references must be bound before these handlers run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Popover;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public partial class ExchangeAccountList
{
    private string[] _selectedAccounts = [];
    private SimpleTable<ExchangeAccountUi>? _table;

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public ExchangeAccountUi[] Accounts { get; set; }

    [Parameter]
    public bool PublicFolderPermissionVisible { get; set; }

    [Parameter]
    public EventCallback<ExchangeAccountUi[]> AccountsChanged { get; set; }

    [Parameter]
    public ExchangeAccountOptions? Options { get; set; }
    private AccountsSelector? _accountsSelector;

    private async Task AddSelection()
    {
        var allAccounts = _accountsSelector!.GetAllAccounts();
        // Each selected name is matched to the first account with that AccountName in the
        // selector's full list.
        ExchangeAccountUi[] selectedItems = _selectedAccounts
            .Select(x => allAccounts.FirstOrDefault(a => a.AccountName == x))
            .Select(x => x!).ToArray();
        // Newly added accounts start with PublishingEditor, stored as the enum name so it matches
        // the dropdown item values.
        foreach (var item in selectedItems)
            item.PublicFolderPermission = PublicFolderPermissionType.PublishingEditor.ToString();

        // Beware that here we must add to the existing accounts, not replace them!
        Accounts = Accounts.Union(selectedItems).ToArray();

        if (AccountsChanged.HasDelegate)
            await AccountsChanged.InvokeAsync(Accounts);
        // Clearing the picked names keeps the next add from re-adding the same accounts.
        _selectedAccounts = [];
        _table?.Reload(true);
    }

    private async Task RemoveSelection()
    {
        // Rows are removed by PrimaryEmailAddress, so an account is dropped when any checked row
        // shares its address.
        Accounts = Accounts.Where(x => _table!.Selected.All(y => y.PrimaryEmailAddress != x.PrimaryEmailAddress)).ToArray();

        if (AccountsChanged.HasDelegate)
            await AccountsChanged.InvokeAsync(Accounts);
        _table?.Reload(true);
    }

    /// <summary>
    /// Each enum value becomes one item, keyed by its name and labelled with its localized text.
    /// </summary>
    private static IEnumerable<DropdownItem<string>> GetFolderPermissionItems() =>
        Enum.GetValues<PublicFolderPermissionType>().Select(e =>
            new DropdownItem<string>(e.ToString(), LocalizationHelper.Localize(e))).ToArray();
}
