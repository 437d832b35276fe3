/*
 * Provides a Select2 picker of organization accounts, grouped into users and groups, for choosing
 * shared-folder members. On initialization or Reload, LoadData fetches accounts from the
 * organization controller or the enterprise storage controller and caches them in _accounts. Each
 * parameter update rebuilds the displayed groups from that cache, applying the visibility filters.
 * The selection itself is held as account names in SelectedValues, and the Users parameter
 * converts between those names and the cached rows.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components
{
    public class UserSelector : Select2Base<Select2Group, string>
    {
        [Inject]
        private IOrganizationSharedController OrganizationSharedController { get; set; } = default!;
        [Inject]
        private IEnterpriseStorageFoldersController EnterpriseStorageFoldersController { get; set; } = default!;
        [Parameter]
        public int OrgItemId { get; set; }
        [Parameter]
        public int CurrentAccountId { get; set; }
        [Parameter]
        public bool SearchOrganizationAccounts { get; set; } = false;
        [Parameter]
        public bool IncludeOnlySecurityGroups { get; set; } = false;
        [Parameter]
        public string[] VisibleUsers { get; set; }
        [Parameter]
        public string[] InVisibleUsers { get; set; }
        [Parameter]
        public ExchangeAccountType[] AccountTypes { get; set; }
        private ExchangeAccountRow[] _accounts;



        [Parameter]
        public ExchangeAccountRow[] Users
        {
            // Only selected names that match a loaded row come back, so this is null before
            // loading and drops unmatched names; the setter keeps names only.
            get => _accounts?.Where(o => SelectedValues.Contains(o.AccountName))?.ToArray();
            set => SelectedValues = value?.Select(x => x.AccountName).ToArray();
        }
        [Parameter]
        public EventCallback<ExchangeAccountRow[]> UsersChanged { get; set; }

        protected override async Task OnSelectedValuesChanged(string[] values)
        {
            // The parent receives rows resolved from the selection before the base handler runs.
            if (UsersChanged.HasDelegate)
                await UsersChanged.InvokeAsync(Users);
            await base.OnSelectedValuesChanged(values);
        }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // The placeholder key depends on Multiple, so changing Multiple later does not update
            // the placeholder.
            InnerPlaceHolder = Multiple ? this.Localize("PlaceHolder.Multiple") : this.Localize("PlaceHolder.One");
            await LoadData();
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // Until the first load finishes, InnerItems is left unchanged instead of being
            // replaced with empty groups.
            if (_accounts != null)
                InnerItems = GetSelect2Groups(_accounts);
        }

        public async Task Reload()
        {
            await LoadData();
        }

        private async Task LoadData()
        {
            if (SearchOrganizationAccounts)
            {
                var filter = new OrganizationAccountsFilter()
                {
                    ItemId = OrgItemId,
                    FilterColumn = string.Empty,
                    FilterValue = string.Empty,
                    OrderBy = string.Empty,
                    IncludeOnlySecurityGroups = IncludeOnlySecurityGroups
                };
                _accounts = await OrganizationSharedController.SearchOrganizationAccounts(filter);
                // The signed-in account is hidden only for mixed results; for example,
                // CurrentAccountId 5 removes the row whose AccountId is 5, while 0 or less removes
                // nothing.
                if (!IncludeOnlySecurityGroups && CurrentAccountId > 0)
                    _accounts = _accounts.Where(account => account.AccountId != CurrentAccountId).ToArray();
            }
            else
            {
                var allAccountsFilter = new ExchangeAccountTablePagedFilter
                {
                    OrgItemId = OrgItemId,
                    FilterColumn = string.Empty,
                    FilterValue = "%",
                    OrderBy = string.Empty
                };
                var allAccounts = await EnterpriseStorageFoldersController.SearchESAccounts(allAccountsFilter);
                _accounts = allAccounts.Data;
            }
            // The type filter applies to both sources, and a null or empty AccountTypes keeps
            // every account.
            if (AccountTypes != null && AccountTypes.Any())
                _accounts = _accounts.Where(s => AccountTypes.Contains(s.AccountType)).ToArray();
        }

        private Select2Group[] GetSelect2Groups(ExchangeAccountRow[] accounts)
        {
            // Security and keyword groups form the group list, and every other account type counts
            // as a user.
            var securityGroups = accounts.Where(x => x.AccountType is ExchangeAccountType.SecurityGroup or ExchangeAccountType.KeywordGroup).ToArray();
            var users = accounts.Except(securityGroups).ToArray();

            // VisibleUsers acts as an allow list and InVisibleUsers as a deny list, and each is
            // skipped when null. The text for DisplayName "Ann" and principal "ann@x" is "Ann
            // (ann@x)", but without a principal it is "Ann" followed by a trailing space. A null
            // account name becomes an empty value.
            Func<ExchangeAccountRow[], Select2Item[]> selectItem = t => t
                .Where(x => VisibleUsers == null || VisibleUsers.Contains(x.AccountName))
                .Where(x => InVisibleUsers == null || !InVisibleUsers.Contains(x.AccountName))
                .Select(x => new Select2Item
                {
                    Text = $"{x.DisplayName} {(string.IsNullOrEmpty(x.UserPrincipalName) ? string.Empty : $"({x.UserPrincipalName})")}",
                    Value = x.AccountName ?? string.Empty
                }).ToArray();

            var result = new List<Select2Group>();

            var userItems = selectItem(users);
            // Empty sections are left out, and users always come before groups.
            if (userItems.Length > 0)
                result.Add(new Select2Group { Text = this.Localize("Users"), Items = userItems });
            var groupItems = selectItem(securityGroups);
            if (groupItems.Length > 0)
                result.Add(new Select2Group { Text = this.Localize("Groups"), Items = groupItems });

            return result.ToArray();
        }
    }
}
