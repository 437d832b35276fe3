/*
 * Keeps an editable list of Exchange Online accounts that the parent binds two-way through
 * Accounts and AccountsChanged. On init it loads candidates from the mailbox controller when
 * Options is set, appends ExtraAccounts and builds the permission dropdown items. Blazor runs
 * OnParametersSet after OnInitializedAsync finishes, so the picker groups are built from the
 * loaded candidates and the current selection's keys. Each add or delete assigns a new Accounts
 * array, raises AccountsChanged, rebuilds the groups and reloads the table.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Popover;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs.Components;

public partial class ExchangeOnlineAccountsList : ComponentBase
{
    [Inject]
    public IconsService IconsService { get; set; } = default!;

    [Inject]
    public IExchangeOnlineMailboxController ExchangeOnlineMailboxController { get; set; } = default!;

    /// <summary>When set, accounts are loaded from the API as the initial list.</summary>
    [Parameter]
    public ExchangeOnlineAccountOptions? Options { get; set; }

    /// <summary>Extra accounts to append to the available list.</summary>
    [Parameter]
    public ExchangeOnlineAccountUi[]? ExtraAccounts { get; set; }

    /// <summary>Organization item id used when loading accounts.</summary>
    [Parameter]
    public int OrgItemId { get; set; }

    /// <summary>Whether a Permission column should be shown (public folder permissions).</summary>
    [Parameter]
    public bool IsPublicFolderPermissionVisible { get; set; }

    /// <summary>
    /// Holds every candidate the picker can offer, and stays fixed after init; AddSelection looks
    /// up accounts here by key.
    /// </summary>
    private IEnumerable<ExchangeOnlineAccountUi> _allAccounts = [];
    private IReadOnlyList<DropdownSelectorGroup<string>> _groups = [];

    [Parameter]
    public ExchangeOnlineAccountUi[] Accounts { get; set; } = [];

    [Parameter] public EventCallback<ExchangeOnlineAccountUi[]> AccountsChanged { get; set; }

    private DropdownSelectorItem<PublicFolderPermissionType>[] _permissionItems = [];

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Combine Options-loaded accounts with any pre-loaded extras before building the picker list.
        var accounts = new List<ExchangeOnlineAccountUi>();
        if (Options != null)
        {
            // Options is a nullable struct, so its value is read only after the null check.
            accounts.AddRange(await ExchangeOnlineMailboxController.GetAccounts(OrgItemId, Options.Value));
        }

        if (ExtraAccounts is { Length: > 0 })
        {
            accounts.AddRange(ExtraAccounts);
        }

        _allAccounts = accounts;
        // Gives one dropdown item per enum member, with its localized label.
        _permissionItems = Enum.GetValues<PublicFolderPermissionType>()
            .Select(p => new DropdownSelectorItem<PublicFolderPermissionType>(p, LocalizationHelper.Localize(p))).ToArray();
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        BuildGroups();
    }

    private void BuildGroups()
    {
        // Keys of the accounts already in Accounts go to the helper, so the groups reflect what is
        // chosen now.
        var selected = new HashSet<string>(Accounts.Select(ExchangeOnlineAccountSelectorHelper.GetKey));
        _groups = ExchangeOnlineAccountSelectorHelper.BuildGroups(_allAccounts, key => LocalizationHelper.Localize<ExchangeOnlineAccountsList>(this, key), selected);
    }

    private string? _selectedValue;
    private SimpleTable<ExchangeOnlineAccountUi>? _table;

    private async Task AddSelection()
    {
        if (string.IsNullOrEmpty(_selectedValue))
        {
            return;
        }

        // The picker's value is a key string, so the account is found by comparing keys rather
        // than by reference.
        var account = _allAccounts.FirstOrDefault(a => ExchangeOnlineAccountSelectorHelper.GetKey(a) == _selectedValue);
        // Returns early when the key matches no candidate or when Accounts already holds that key.
        if (account == null || Accounts.Any(a => ExchangeOnlineAccountSelectorHelper.GetKey(a) == _selectedValue))
        {
            return;
        }

        // Each added account starts at Owner, and this sets it on the shared instance from
        // _allAccounts, so the permission column shows a value straight away.
        account.PublicFolderPermission = PublicFolderPermissionType.Owner;
        // A new array is assigned instead of changing the old one, so the parent gets a new
        // reference through AccountsChanged.
        Accounts = [.. Accounts, account];
        await AccountsChanged.InvokeAsync(Accounts);
        // Clears the picker after the account is added.
        _selectedValue = null;
        BuildGroups();

        if (_table != null)
        {
            await _table.Reload(true);
        }
    }

    private async Task DeleteSelected()
    {
        if (_table?.Selected == null || _table.Selected.Count == 0)
        {
            return;
        }

        // Copies the table selection into a set, so each account is checked by one lookup while
        // the array is filtered.
        var toRemove = new HashSet<ExchangeOnlineAccountUi>(_table.Selected);
        Accounts = Accounts.Where(a => !toRemove.Contains(a)).ToArray();
        await AccountsChanged.InvokeAsync(Accounts);
        BuildGroups();

        if (_table != null)
        {
            await _table.Reload(true);
        }
    }

    private async Task DeleteAccount(ExchangeOnlineAccountUi item)
    {
        // Drops every element equal to the given item, so any duplicates are removed as well.
        Accounts = Accounts.Where(a => a != item).ToArray();
        await AccountsChanged.InvokeAsync(Accounts);
        BuildGroups();

        if (_table != null)
        {
            await _table.Reload(true);
        }
    }

    private void OnPermissionChanged(ExchangeOnlineAccountUi item, PublicFolderPermissionType value)
    {
        // Writes the value onto the instance held in Accounts without raising AccountsChanged, so
        // the parent sees it only through that shared object.
        item.PublicFolderPermission = value;
    }
}
