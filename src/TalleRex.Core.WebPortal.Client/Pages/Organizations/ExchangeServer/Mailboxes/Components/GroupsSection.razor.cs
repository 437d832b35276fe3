/*
 * Lets the user pick groups for a new user and writes those picks into the shared creation model.
 * OnInitialized sets which account kinds the selector lists, based on the model's mailbox flag.
 * ReloadAccounts changes that choice later, and PopulateModel turns the selected account names
 * into group entries. Both of these go through _accountsSelector.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components
{
    public partial class GroupsSection
    {
        [Parameter, EditorRequired] public OrgUserCreationModel Model { get; set; } = null!;
        [Parameter, EditorRequired] public int OrgItemId { get; set; }

        /// <summary>
        /// Declared null-forgiving and never checked, so PopulateModel and ReloadAccounts throw if
        /// called before it is assigned.
        /// </summary>
        private AccountsSelector _accountsSelector = null!;
        private ExchangeAccountOptions _options = new();
        private string[] _selection = [];

        protected override void OnInitialized()
        {
            if (Model is not null)
            {
                _options = GetOptions(Model.IsMailboxUser);
            }
            base.OnInitialized();
        }

        public void PopulateModel()
        {
            if (Model == null) { return; }

            var allAccounts = _accountsSelector.GetAllAccounts();
            // Keeps the order of _selection and drops any name with no matching account. A name
            // listed twice yields two entries, and if account names repeat, the first match wins.
            var selectedAccounts = _selection
                .Select(x => allAccounts.FirstOrDefault(a => a.AccountName == x))
                .Where(x => x is not null)
                .Select(x => x!);
            Model.Groups = selectedAccounts.Select(x => new UserTaskGroupsCreationModel
            {
                AccountType = x.AccountType,
                GroupName = x.AccountType == ExchangeAccountType.SecurityGroup
                    ? x.PrimaryEmailAddress
                    : x.AccountName
            }).ToList();
            // Both properties end up pointing at the same list object.
            Model.OnlineGroups = Model.Groups;
        }

        public async Task ReloadAccounts(bool mailboxUser)
        {
            await _accountsSelector.Reload(GetOptions(mailboxUser));
            StateHasChanged();
        }

        /// <summary>
        /// Security groups are always listed, and distribution lists only when the flag is true.
        /// </summary>
        private static ExchangeAccountOptions GetOptions(bool distributionListsEnabled)
        {
            return new ExchangeAccountOptions
            {
                DistributionLists = distributionListsEnabled,
                SecurityGroups = true
            };
        }
    }
}
