/*
 * Renders a searchable dropdown of an organization's accounts and reports the chosen accounts back
 * to its parent. On initialization it loads the accounts once, from one of two controllers chosen
 * by SearchOrganizationAccounts, and optionally narrows them to AccountTypes. It then splits them
 * into a users section and a groups section. Selection is held as account names and reseeded from
 * the Users parameter on every parameter set. Each pick is mapped back to full rows, sent through
 * UsersChanged, and then reported as a field change.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components;

public class AccountDropdownSelector : EditorComponentBase
{
    [Inject] private IStringLocalizer<UserSelector> Loc { get; set; } = null!;
    [Inject] private IEnterpriseStorageFoldersController EnterpriseStorageFoldersController { get; set; } = null!;
    [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; } = null!;

    [Parameter, EditorRequired] public int OrgItemId { get; set; }
    [Parameter] public ExchangeAccountType[]? AccountTypes { get; set; }
    [Parameter] public bool Multiple { get; set; }
    [Parameter] public bool SearchOrganizationAccounts { get; set; }
    [Parameter] public string? Class { get; set; }
    [Parameter] public ExchangeAccountRow[]? Users { get; set; }
    [Parameter] public EventCallback<ExchangeAccountRow[]> UsersChanged { get; set; }

    /// <summary>
    /// Holds the loaded rows after type filtering. NotifyChanged resolves selected names against
    /// this array, so a name with no matching row is left out of the callback.
    /// </summary>
    private ExchangeAccountRow[] _accounts = [];
    private IReadOnlyList<DropdownSelectorGroup<string>> _groups = [];
    private IReadOnlyList<string> _selectedValues = [];
    private string? _selectedValue;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers are fixed constants so Blazor's diffing can match attributes
        // between renders. ShowTags and HideCheckmarks both follow Multiple.
        builder.OpenComponent<DropdownSelector<string>>(0);
        builder.AddComponentParameter(1, "Class", Class);
        builder.AddComponentParameter(2, "Groups", _groups);
        builder.AddComponentParameter(3, "Multiple", Multiple);
        builder.AddComponentParameter(4, "ShowSearch", true);
        builder.AddComponentParameter(5, "ShowTags", Multiple);
        builder.AddComponentParameter(6, "HideCheckmarks", !Multiple);
        builder.AddComponentParameter(7, "AllowClear", true);
        builder.AddComponentParameter(8, "DefaultLabel", Multiple ? Loc["PlaceHolder.Multiple"].Value : Loc["PlaceHolder.One"].Value);
        builder.AddComponentParameter(9, "SelectedValues", _selectedValues);
        builder.AddComponentParameter(10, "SelectedValue", _selectedValue);
        builder.AddComponentParameter(11, "OnItemsSelected", EventCallback.Factory.Create<IReadOnlyList<string>>(this, OnAccountsSelected));
        builder.AddComponentParameter(12, "OnItemSelected", EventCallback.Factory.Create<string>(this, OnAccountSelected));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Accounts are fetched only here, so later changes to OrgItemId, AccountTypes or
        // SearchOrganizationAccounts do not reload the list.
        await LoadData();
        InitSelection();
        await base.OnInitializedAsync();
    }

    protected override void OnParametersSet()
    {
        // Runs each time the parent supplies parameters, which overwrites the local selection with
        // the parent's Users.
        InitSelection();
        base.OnParametersSet();
    }

    private void InitSelection()
    {
        // A null Users keeps the previous selection, while an empty array clears it.
        if (Users != null)
        {
            // A null account name becomes an empty string. For Users [alice, bob] the list is
            // ["alice", "bob"] and the single value is "alice".
            _selectedValues = Users.Select(u => u.AccountName ?? string.Empty).ToArray();
            _selectedValue = _selectedValues.FirstOrDefault();
        }
    }

    private async Task LoadData()
    {
        if (SearchOrganizationAccounts)
        {
            var filterOrganization = new OrganizationAccountsFilter
            {
                ItemId = OrgItemId,
                FilterColumn = string.Empty,
                FilterValue = string.Empty,
                OrderBy = string.Empty,
                IncludeOnlySecurityGroups = false
            };

            _accounts = await OrganizationSharedController.SearchOrganizationAccounts(filterOrganization);
        }
        else
        {
            var filter = new ExchangeAccountTablePagedFilter
            {
                OrgItemId = OrgItemId,
                FilterColumn = string.Empty,
                FilterValue = "%",
                OrderBy = string.Empty
            };

            var data = await EnterpriseStorageFoldersController.SearchESAccounts(filter);
            // Only the Data of the paged result is kept.
            _accounts = data.Data;
        }

        // A null or empty AccountTypes keeps every account.
        if (AccountTypes != null && AccountTypes.Any())
        {
            _accounts = _accounts.Where(s => AccountTypes.Contains(s.AccountType)).ToArray();
        }

        _groups = BuildGroups(_accounts);
    }

    private IReadOnlyList<DropdownSelectorGroup<string>> BuildGroups(ExchangeAccountRow[] accounts)
    {
        // SecurityGroup and DefaultSecurityGroup rows form the groups section, and every other row
        // is a user. Except is a set operation, so duplicate rows appear once among users.
        var groups = accounts.Where(x => x.AccountType is ExchangeAccountType.SecurityGroup or ExchangeAccountType.DefaultSecurityGroup).ToArray();
        var users = accounts.Except(groups).ToArray();

        var result = new List<DropdownSelectorGroup<string>>();

        var userItems = ToItems(users);
        // Users are listed before groups, and an empty section is left out.
        if (userItems.Count > 0) result.Add(new DropdownSelectorGroup<string>(Loc["Users"], userItems));

        var groupItems = ToItems(groups);
        if (groupItems.Count > 0) result.Add(new DropdownSelectorGroup<string>(Loc["Groups"], groupItems));

        return result;
    }

    private static List<DropdownSelectorItem<string>> ToItems(ExchangeAccountRow[] accounts)
    {
        // The item value is the account name. The label is the display name followed by the
        // principal name in parentheses, then trimmed: "Ann Lee" with "ann" gives "Ann Lee (ann)",
        // and with no principal name gives "Ann Lee".
        return accounts.Select(x => new DropdownSelectorItem<string>(
            x.AccountName ?? string.Empty,
            (x.DisplayName + " " + (string.IsNullOrEmpty(x.UserPrincipalName) ? string.Empty : $"({x.UserPrincipalName})")).Trim())).ToList();
    }

    private async Task OnAccountsSelected(IReadOnlyList<string> values)
    {
        // A null list is stored as empty.
        _selectedValues = values ?? [];
        await NotifyChanged();
    }

    private async Task OnAccountSelected(string value)
    {
        _selectedValue = value;
        // A cleared single choice empties the list, so the callback receives an empty array.
        _selectedValues = string.IsNullOrEmpty(value) ? [] : [value];
        await NotifyChanged();
    }

    private async Task NotifyChanged()
    {
        // Rows are matched by AccountName, so two rows sharing a name are both returned.
        var selected = _accounts.Where(a => _selectedValues.Contains(a.AccountName)).ToArray();
        if (UsersChanged.HasDelegate)
            await UsersChanged.InvokeAsync(selected);
        // The field change is reported even when no UsersChanged handler is attached.
        base.NotifyFieldChanged();
    }

}
