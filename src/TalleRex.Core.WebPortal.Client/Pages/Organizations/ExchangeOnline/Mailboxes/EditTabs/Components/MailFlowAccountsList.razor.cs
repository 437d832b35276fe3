using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs.Components;

/// <summary>
/// Reactive, selection-driven list of mail-flow accounts. Holds the currently assigned accounts
/// as a parameter, filters a dropdown picker to the accounts not yet assigned, and shows the
/// currently assigned ones in a selectable table with a "delete selected" button.
/// </summary>
public partial class MailFlowAccountsList : ComponentBase
{
    [Inject]
    public IconsService IconsService { get; set; } = null!;

    [Inject]
    public IExchangeOnlineMailboxController ExchangeOnlineMailboxController { get; set; } = null!;

    /// <summary>The currently assigned accounts for this list. Two-way bindable so the parent
    /// can write back to the working Model.</summary>
    [Parameter]
    public ExchangeOnlineAccountUi[] Accounts { get; set; } = [];

    /// <summary>The organization that owns the picked accounts.</summary>
    [Parameter]
    public int OrgItemId { get; set; }

    /// <summary>Options used to load the selectable accounts; nothing is loaded when unset.</summary>
    [Parameter]
    public ExchangeOnlineAccountOptions? Options { get; set; }

    /// <summary>Fires after a selection or delete so the parent can capture the new list.</summary>
    [Parameter]
    public EventCallback<ExchangeOnlineAccountUi[]> AccountsChanged { get; set; }

    private SimpleTable<ExchangeOnlineAccountUi> _table = null!;
    private IEnumerable<ExchangeOnlineAccountUi> _allAccounts = [];
    private string? _selectedValue;
    private IReadOnlyList<DropdownSelectorGroup<string>> _groups = [];

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        if (this.Options.HasValue)
        {
            var accounts = await this.ExchangeOnlineMailboxController
                .GetAccounts(this.OrgItemId, this.Options.Value);
            this._allAccounts = accounts;
        }
        // This runs even when Options is unset, so the picker gets groups built from an empty
        // account list.
        this.BuildGroups();
    }

    /// <summary>
    /// Rebuilds the dropdown group buckets from the current <see cref="Accounts"/> parameter so
    /// items already assigned are filtered out of the picker.
    /// </summary>
    private void BuildGroups()
    {
        // GetKey is the identity for assigned-versus-available, and it matches the key
        // AddSelection compares against _selectedValue.
        var assignedKeys = new HashSet<string>(this.Accounts.Select(ExchangeOnlineAccountSelectorHelper.GetKey));

        this._groups = ExchangeOnlineAccountSelectorHelper.BuildGroups(
            this._allAccounts,
            key => this.Localize(key),
            assignedKeys);
    }

    private async Task AddSelection()
    {
        if (string.IsNullOrEmpty(this._selectedValue))
            return;

        var picked = this._allAccounts
            .FirstOrDefault(a => ExchangeOnlineAccountSelectorHelper.GetKey(a) == this._selectedValue);

        // The picker already hides assigned keys, but this check still keeps a key from being
        // added twice. If the key is not in the loaded accounts, picked is null and nothing is
        // added; when Options is unset nothing is loaded, so every add stops here.
        if (picked is null || this.Accounts.Any(a => ExchangeOnlineAccountSelectorHelper.GetKey(a) == this._selectedValue))
            return;

        // A new array is built instead of changing the old one, so the parent gets a new reference
        // through AccountsChanged and the table's Data delegate returns the updated list.
        this.Accounts = this.Accounts.Append(picked).ToArray();
        await this.AccountsChanged.InvokeAsync(this.Accounts);

        // Clearing the value disables the Add button until the next pick.
        this._selectedValue = null;
        // The groups are rebuilt after every change to Accounts so the picker hides newly added
        // keys and shows removed ones again.
        this.BuildGroups();

        // The table is only rendered while Accounts is non-empty, so after adding to an empty list
        // the reference can still be null.
        if (this._table is not null)
            await this._table.Reload(true);
    }

    private async Task DeleteSelected()
    {
        if (this._table?.Selected is null || this._table.Selected.Count == 0)
            return;

        var toRemove = new HashSet<ExchangeOnlineAccountUi>(this._table.Selected);
        this.Accounts = this.Accounts.Where(a => !toRemove.Contains(a)).ToArray();
        await this.AccountsChanged.InvokeAsync(this.Accounts);

        this.BuildGroups();
        if (this._table is not null)
            await this._table.Reload(true);
    }

    private async Task DeleteAccount(ExchangeOnlineAccountUi item)
    {
        // Only the clicked instance is removed. Other entries with the same key but a different
        // reference stay in the list.
        this.Accounts = this.Accounts.Where(a => !ReferenceEquals(a, item)).ToArray();
        await this.AccountsChanged.InvokeAsync(this.Accounts);

        this.BuildGroups();
        if (this._table is not null)
            await this._table.Reload(true);
    }
}
