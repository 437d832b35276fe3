/*
 * Loads an organization's Exchange Online accounts through the controller and turns them into
 * grouped, partly disabled Select2 items, then maps the control's string selection back to account
 * objects for the parent. Accounts are fetched once on initialization or on an explicit Reload
 * into _accounts, while the grouped items in _itemsWithGroups are rebuilt from that list on every
 * parameter set. Blazor awaits OnInitializedAsync before OnParametersSet, so the first FillItems
 * already sees the loaded accounts. GetAccountKey is the single link between a Select2 value and
 * an account, used both when building items and when resolving a selection.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;

public partial class EOAccountSelector : EditorComponentBase
{
    /// <summary>
    /// Source of the account list, called with OrgItemId and the effective options in LoadAccounts.
    /// </summary>
    [Inject] protected IExchangeOnlineAccountController Controller { get; set; }
    [Inject] protected IJSRuntime Js { get; set; }
    [Parameter] public EOAccountOptions Options { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public IEnumerable<EOAccount> DisabledAccounts { get; set; }
    [Parameter] public EOAccount[] SelectedAccounts { get; set; }
    [Parameter] public EventCallback<EOAccount[]> SelectedAccountsChanged { get; set; }
    [Parameter] public EventCallback OnChanged { get; set; }
    [Parameter] public string Class { get; set; }
    [Parameter] public bool Multiple { get; set; }
    [Parameter] public IEnumerable<EOAccount> ExcludeAccounts { get; set; }
    [Parameter] public bool MailboxesOnly { get; set; }

    /// <summary>
    /// Null until a load succeeds; a failed load leaves it unchanged, so the grouped items stay
    /// null on the first render.
    /// </summary>
    private IEnumerable<EOAccount> _accounts;
    private Select2Group[] _itemsWithGroups;

    public IEnumerable<EOAccount> GetAllAccounts()
    {
        return _accounts;
    }

    /// <summary>
    /// Loads the accounts once before the first OnParametersSet builds the items.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await LoadAccounts();
    }

    /// <summary>
    /// Rebuilds only the grouping, so changed DisabledAccounts take effect without a new fetch, but
    /// a changed OrgItemId or Options does not reload accounts.
    /// </summary>
    protected override void OnParametersSet()
    {
        FillItems();
    }

    /// <summary>
    /// A null argument keeps the current Options; loads, regroups and re-renders in that order
    /// because the grouping reads the freshly loaded _accounts.
    /// </summary>
    public async Task Reload(EOAccountOptions options)
    {
        Options = options ?? Options;
        await LoadAccounts();
        FillItems();
        StateHasChanged();
    }

    private async Task LoadAccounts()
    {
        try
        {
            // MailboxesOnly replaces Options completely with a new options object rather than
            // merging into it, so any other settings in Options are ignored.
            var options = MailboxesOnly
                ? new EOAccountOptions { MailboxesOnly = true }
                : Options;

            _accounts = await Controller.GetAccounts(OrgItemId, options);

            // Exclusion compares only PrimaryEmailAddress, ignoring case, so an excluded account
            // and every listed account with no email address are compared as empty or null
            // strings.
            if (ExcludeAccounts != null && ExcludeAccounts.Any())
            {
                _accounts = _accounts
                    .Where(x => !ExcludeAccounts.Any(ea =>
                        string.Equals(ea.PrimaryEmailAddress, x.PrimaryEmailAddress, StringComparison.InvariantCultureIgnoreCase)))
                    .ToList();
            }
        }
        catch (Exception ex)
        {
            // On failure the error is shown as a toast and _accounts keeps its previous value.
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private void FillItems()
    {
        _itemsWithGroups = GetGroupedAccounts();
    }

    /// <summary>
    /// Gets items with groups.
    /// </summary>
    /// <returns>
    /// The <see cref="Select2Group"/> array.
    /// </returns>
    private Select2Group[] GetGroupedAccounts()
    {
        // A null DisabledAccounts is treated as an empty list so the Any check below needs no null
        // test.
        var disabled = DisabledAccounts ?? new List<EOAccount>();

        if (_accounts != null)
        {
            // Groups by SelectorGroupType, titles each group with its localized type name and
            // sorts the groups by that localized title.
            return _accounts
                .GroupBy(x => x.SelectorGroupType)
                .Select(group =>
                {
                    var accounts = group.ToArray();

                    return new Select2Group
                    {
                        Text = LocalizationHelper.Localize(this, group.Key.ToString()),
                        Items = accounts
                            .Select(account =>
                            {
                                var value = GetAccountKey(account);

                                return new Select2Item
                                {
                                    Value = value,
                                    Text = account.DisplayName + " " + (string.IsNullOrEmpty(account.PrimaryEmailAddress) ? string.Empty : $"({account.PrimaryEmailAddress})"),
                                    Disabled = disabled.Any(x => (x.SelectorGroupType == account.SelectorGroupType) && (x.DisplayName == account.DisplayName))
                                };
                            })
                            .ToArray()
                    };
                })
                .OrderBy(x => x.Text)
                .ToArray();
        }

        return null;
    }

    /// <summary>
    /// Prefers PrimaryEmailAddress, then Id, then DisplayName, then an empty string; an account
    /// with no address and Id "abc" gets key "abc".
    /// </summary>
    private static string GetAccountKey(EOAccount account)
    {
        return string.IsNullOrEmpty(account.PrimaryEmailAddress)
            ? (string.IsNullOrEmpty(account.Id) ? account.DisplayName ?? string.Empty : account.Id)
            : account.PrimaryEmailAddress;
    }

    /// <summary>
    /// The arg holds the Select2 values built from GetAccountKey; accounts sharing a key are all
    /// selected together.
    /// </summary>
    private async Task OnSelectedItemsChanged(string[] arg)
    {
        // If no accounts are loaded, SelectedAccounts keeps its old value, and the parent is still
        // notified with it.
        if (_accounts != null)
        {
            SelectedAccounts = _accounts.Where(x => arg.Contains(GetAccountKey(x))).ToArray();
        }

        // notify parent
        await SelectedAccountsChanged.InvokeAsync(SelectedAccounts);

        // The parent is notified through the bound callback, then OnChanged, then the edit
        // context, in that order.
        if (OnChanged.HasDelegate)
        {
            await OnChanged.InvokeAsync(SelectedAccounts);
        }

        NotifyFieldChanged();
    }
}
