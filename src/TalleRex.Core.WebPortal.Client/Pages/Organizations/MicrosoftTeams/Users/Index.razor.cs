/*
 * Blazor page that lists the Teams users of an organization item. OnInitializedAsync fills
 * _listBaseItemUi from GetTeamsUsers. BulkAction deletes the checked accounts, refreshes the list
 * through ReloadTable and hands the new data to the table component. _table must be assigned
 * before BulkAction or ReloadTable runs, since both call into it. NavigateToAdd opens the account
 * search page for the same user, package and organization item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Users
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/teams/users")]
    public partial class Index: ComponentBase
    {
        /// <summary>
        /// Rows held for the table; ReloadTable refills this same instance and passes it to the
        /// table again.
        /// </summary>
        private readonly List<BaseItemUi> _listBaseItemUi = [];
        private SimpleTable<BaseItemUi> _table;
        private bool _isLoading;
        /// <summary>
        /// True while BulkAction runs, and cleared in finally even when a step fails.
        /// </summary>
        private bool _isBulkActionsLoading;

        [Inject]
        public IMicrosoftTeamUsersController MicrosoftTeamUsersController { get; set; }

        [Inject]
        public IInnerJS<Index> Js { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        /// <summary>
        /// An exception from GetTeamsUsers is shown as a toast and leaves the list empty.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                _isLoading = true;
                var models = await MicrosoftTeamUsersController.GetTeamsUsers(OrgItemId);

                if (models.Any())
                {
                    _listBaseItemUi.AddRange(models);
                }
            }
            catch (Exception ex)
            {
                await JsHelper.ToastError(Js, ex.Message);
            }
            finally
            {
                base.OnInitializedAsync();
                _isLoading = false;
            }
        }

        /// <summary>
        /// Steps run in order: delete the checked accounts by AccountId, reload the rows, run the
        /// caller's afterLoadAction, then cancel the checked-item load and uncheck all rows. An
        /// exception at any step skips the rest and shows a localized error toast.
        /// </summary>
        private async Task BulkAction(IEnumerable<BaseItemUi> checkedItems, Func<Task> afterLoadAction)
        {
            try
            {
                _isBulkActionsLoading = true;
                await MicrosoftTeamUsersController.DeleteTeamsUsers(OrgItemId, [.. checkedItems.Select(x => x.AccountId)]);
                await ReloadTable();
                await afterLoadAction();
                CancelLoadingCheckedItems();
                await _table.UncheckAllRows();
            }
            catch (Exception ex)
            {
                await JsHelper.ToastError(Js, ex.Message, LocalizationHelper.Localize<Index>(this, "LOAD_IMPORT_ERROR"));
            }
            finally
            {
                _isBulkActionsLoading = false;
            }
        }

        /// <summary>
        /// Clears the list before refilling it, so an empty result leaves the table empty instead
        /// of keeping deleted rows.
        /// </summary>
        private async Task ReloadTable()
        {
            var models = await MicrosoftTeamUsersController.GetTeamsUsers(OrgItemId);
            _listBaseItemUi.Clear();

            if (models.Any())
            {
                _listBaseItemUi.AddRange(models);
            }

            await _table.ReloadTableData(_listBaseItemUi);
        }

        /// <summary>
        /// Cancels the checked-item load and always reports true as an already completed task.
        /// </summary>
        private async Task<bool> StopLoadCheckedItems()
        {
            CancelLoadingCheckedItems();

            return await Task.FromResult(true);
        }

        private void NavigateToAdd()
        {
            var uri = UrlInfo.BuildUrl(Control.SpaceExchangeServer_AccountsSearch, UserId, PackageId, OrgItemId, null);
            NavigationManager.NavigateTo(uri);
        }
    }
}
