/*
 * Shows a grouped, searchable picker of Exchange Online accounts for one organization item.
 * Accounts are fetched through the injected mailbox controller whenever Options is set, and the
 * caller's ExtraAccounts are merged in under the Unknown group. The merged list is kept in
 * _accounts and turned into localized groups whenever parameters are set or Reload is called. On
 * the first render Blazor finishes OnInitializedAsync before it calls OnParametersSet, so the
 * first grouping already sees the loaded accounts. Later parameter changes only regroup the cached
 * list; fetching again needs a call to Reload.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs.Components;

public class
    ExchangeOnlineAccountSelector : Select2Base<Select2Group, string>
{
    /// <summary>
    /// Cached result of the last LoadAccounts call, read both by the grouping and by
    /// GetAllAccounts.
    /// </summary>
    private IEnumerable<ExchangeOnlineAccountUi> _accounts = new List<ExchangeOnlineAccountUi>();

    [Inject]
    protected IExchangeOnlineMailboxController ExchangeOnlineMailboxController { get; set; } = null!;

    [Parameter]
    public ExchangeOnlineAccountOptions? Options { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public ExchangeOnlineAccountUi[]? DisabledAccounts { get; set; }

    /// <summary>
    /// Additional accounts to add to the list of available accounts if there is unassigned account.
    /// </summary>
    [Parameter]
    public ExchangeOnlineAccountUi[]? ExtraAccounts { get; set; }

    public IEnumerable<ExchangeOnlineAccountUi> GetAllAccounts()
    {
        return _accounts;
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Multiple comes from the base class, so the placeholder text depends on single or multi
        // selection.
        InnerPlaceHolder = LocalizationHelper.Localize(this, Multiple ? "PlaceHolder.Multiple" : "PlaceHolder.One");
        await LoadAccounts();
    }

    protected override void OnParametersSet()
    {
        // Rebuilds the groups from the cached accounts without fetching again, so a change to
        // DisabledAccounts is shown right away.
        FillItems();
    }

    public async Task Reload(ExchangeOnlineAccountOptions? options)
    {
        // A null argument keeps the current Options instead of clearing it.
        Options = options ?? Options;
        await LoadAccounts();
        FillItems();
        StateHasChanged();
    }

    private async Task LoadAccounts()
    {
        // With no Options the fetch is skipped and _accounts keeps its previous value.
        if (Options.HasValue)
            _accounts = await ExchangeOnlineMailboxController.GetAccounts(OrgItemId, Options.Value);

        if (ExtraAccounts?.Any() ?? false)
        {
            // This changes the caller's own account objects, not copies, so they stay in the
            // Unknown group afterwards.
            foreach (ExchangeOnlineAccountUi account in ExtraAccounts!)
            {
                // We set unknown type for unassigned accounts
                account.SelectorGroupType = ExchangeOnlineAccountSelectorGroupTypeUi.Unknown;
            }

            // Union drops entries that its default equality treats as equal, so an extra account
            // matching a fetched one appears once.
            _accounts = _accounts.Union(ExtraAccounts);
        }
    }

    private void FillItems()
    {
        InnerItems = GetGroupedAccounts();
    }

    private Select2Group[] GetGroupedAccounts()
    {
        ExchangeOnlineAccountUi[] disabled = DisabledAccounts ?? [];

        // Accounts are grouped by SelectorGroupType, and the groups are ordered by their localized
        // title.
        return
        [
            .._accounts
                .GroupBy(x => x.SelectorGroupType)
                .Select(group =>
                {
                    ExchangeOnlineAccountUi[] array = group.ToArray();

                    // Sorts each group in place with CompareAccount before its items are built.
                    Array.Sort(array, CompareAccount);

                    // An item's value is the primary email, or the Id when there is no email. It
                    // is disabled when its key from ExchangeOnlineAccountSelectorHelper matches
                    // the key of a DisabledAccounts entry.
                    return new Select2Group
                    {
                        Text = LocalizationHelper.Localize(this, group.Key.ToString()),
                        Items =
                        [
                            .. array.Select(account => new Select2Item
                            {
                                Value = string.IsNullOrEmpty(account.PrimaryEmailAddress) ? account.Id : account.PrimaryEmailAddress,
                                Text = account.DisplayName + " " + (string.IsNullOrEmpty(account.PrimaryEmailAddress) ? string.Empty : $"({account.PrimaryEmailAddress})"),
                                Disabled = disabled.Any(z => ExchangeOnlineAccountSelectorHelper.GetKey(z) == ExchangeOnlineAccountSelectorHelper.GetKey(account)),
                            })
                        ]
                    };
                })
                .OrderBy(x => x.Text)
        ];
    }

    private static int CompareAccount(ExchangeOnlineAccountUi first, ExchangeOnlineAccountUi second)
    {
        // Ordinal and case-sensitive on the display name joined to the email, so "Bob" + "b@x"
        // sorts before "ann" + "a@x", because 'B' is less than 'a'.
        return string.CompareOrdinal(first.DisplayName + first.PrimaryEmailAddress, second.DisplayName + second.PrimaryEmailAddress);
    }
}
