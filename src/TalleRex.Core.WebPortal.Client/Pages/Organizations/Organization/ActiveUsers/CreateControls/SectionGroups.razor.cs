/*
 * Lets the user pick groups and distribution lists for a new organization user and writes the
 * picks into the shared creation model. On start it subscribes to the page's group-change event,
 * builds fetch options and loads accounts. Each reload regroups the accounts into dropdown
 * sections. Selections arrive as account names through OnSelectionChanged and stay in Selection
 * until PopulateModel turns them into group entries. ReloadAccounts reruns the load when the page
 * reports new mailbox settings, and Dispose removes the subscription.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Shared.Comparison;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls
{
    public partial class SectionGroups : ComponentBase, IDisposable
    {
        /// <summary>
        /// Holds the AccountName values picked in the dropdown; PopulateModel reads it.
        /// </summary>
        public string[] Selection = Array.Empty<string>();

        /// <summary>
        /// Set by GetOptions to true when either kind of distribution list is requested.
        /// </summary>
        private bool _groupByTypes;
        private IEnumerable<ExchangeAccountUi> _accounts = Array.Empty<ExchangeAccountUi>();
        /// <summary>
        /// Dropdown sections, one per account type, rebuilt on every load.
        /// </summary>
        private DropdownSelectorGroup<string>[] _accountGroups = Array.Empty<DropdownSelectorGroup<string>>();
        /// <summary>
        /// The same items as _accountGroups, flattened into one array.
        /// </summary>
        private DropdownSelectorItem<string>[] _accountItems = Array.Empty<DropdownSelectorItem<string>>();

        private ExchangeAccountOptions Options { get; set; }

        [Inject] protected IExchangeAccountController Controller { get; set; }
        [Parameter] public OrgUserCreationModel Model { get; set; }
        [Parameter] public int OrgItemId { get; set; }
        [Parameter] public EventCallback<string> OnTitleChanged { get; set; }

        [CascadingParameter(Name = "Page")] protected TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.Create Page { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Subscribes before the first load, so a change the page reports later triggers a full
            // reload.
            Page.OnUserGroupsChanged += ReloadAccounts;

            // The first load offers distribution lists only for mailbox users and never online
            // lists.
            Options = GetOptions(Model.IsMailboxUser, false);

            await LoadAccounts();

            await base.OnInitializedAsync();
        }

        public void PopulateModel()
        {
            // Maps each selected name to the first account with that AccountName and drops names
            // with no match, keeping the selection order.
            IEnumerable<ExchangeAccountUi> source = from x in Selection.Select((string x) => _accounts.FirstOrDefault((ExchangeAccountUi a) => a.AccountName == x)) where x != null select x;
            Model.Groups = source.Select((ExchangeAccountUi x) => new UserTaskGroupsCreationModel
            {
                AccountType = x.AccountType,
                GroupName = ((x.AccountType == ExchangeAccountType.OnlineDistributionlist) ? x.PrimaryEmailAddress : x.AccountName)
            }).ToList();
            // Both properties receive the same list instance.
            Model.OnlineGroups = Model.Groups;
        }

        private async Task ReloadAccounts(bool mailboxUser, bool isExchangeOnlineMailboxEnabled)
        {
            string localizedText = LocalizationHelper.Localize(this, "Groups", null);

            if (mailboxUser)
            {
                // Example: a mailbox user with online lists enabled yields the localized "Groups
                // and DistributionLists and OnlineDistributionLists".
                localizedText += " " + LocalizationHelper.Localize(this, "and", null) + " " + LocalizationHelper.Localize(this, "DistributionLists", null);
            }
            if (isExchangeOnlineMailboxEnabled)
            {
                localizedText += " " + LocalizationHelper.Localize(this, "and", null) + " " + LocalizationHelper.Localize(this, "OnlineDistributionLists", null);
            }
            if (OnTitleChanged.HasDelegate)
            {
                await OnTitleChanged.InvokeAsync(localizedText);
            }

            Options = GetOptions(mailboxUser, isExchangeOnlineMailboxEnabled);

            await LoadAccounts();

            // This runs from a page event rather than a component event, so the re-render has to
            // be requested here.
            StateHasChanged();
        }

        private async Task LoadAccounts()
        {
            _accounts = await Controller.GetAccounts(OrgItemId, Options);
            FillItems();
        }

        private void FillItems()
        {
            _accountGroups = GetGroupedAccounts();
            _accountItems = _accountGroups.SelectMany((DropdownSelectorGroup<string> i) => i.Items).ToArray();
        }

        /// <summary>
        /// Each group's items are sorted with ExchangeAccountUiComparer, and the groups are ordered
        /// by their localized type names. An item's text is the display name plus the principal
        /// name in parentheses; with no principal name the text ends in a trailing space.
        /// </summary>
        private DropdownSelectorGroup<string>[] GetGroupedAccounts()
        {
            return _accounts.GroupBy((ExchangeAccountUi x) => x.AccountType)
                .Select(delegate (IGrouping<ExchangeAccountType, ExchangeAccountUi> group)
                {
                    ExchangeAccountUi[] array = group.ToArray();
                    Array.Sort(array, new ExchangeAccountUiComparer());
                    return new DropdownSelectorGroup<string>
                    {
                        Text = LocalizationHelper.Localize(this, group.Key.ToString(), null),
                        Items = array.Select((ExchangeAccountUi account) => new DropdownSelectorItem<string>(account.AccountName, account.DisplayName + " " + (string.IsNullOrEmpty(account.UserPrincipalName) ? string.Empty : ("(" + account.UserPrincipalName + ")")), default(bool), (string)null)).ToArray()
                    };
                })
                .OrderBy((DropdownSelectorGroup<string> x) => x.Text)
                .ToArray();
        }

        private Task OnSelectionChanged(IReadOnlyList<string> selectedValues)
        {
            // Copies the values so later changes to the incoming list do not alter Selection.
            Selection = selectedValues.ToArray();
            return Task.CompletedTask;
        }

        private ExchangeAccountOptions GetOptions(bool distributionListsEnabled, bool onlineDistributionListsEnabled)
        {
            // Example: (true, false) sets _groupByTypes to true, requests distribution lists and
            // leaves online lists off.
            _groupByTypes = (distributionListsEnabled || onlineDistributionListsEnabled);
            return new ExchangeAccountOptions
            {
                DistributionLists = distributionListsEnabled,
                SecurityGroups = true,
                OnlineDistributionLists = onlineDistributionListsEnabled && Model.CreationOptions.ExchangeOnlineAvailable
            };
        }

        public void Dispose()
        {
            if (Page != null)
            {
                Page.OnUserGroupsChanged -= ReloadAccounts;
            }
        }
    }
}
