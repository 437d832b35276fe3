/*
 * Loads and edits the general settings of an Exchange distribution list. InitializeAsync fetches
 * the settings model and copies its manager and member accounts into the page's selection fields.
 * OnUsersChanged keeps the manager selection and the model in step. SubmitAsync sends the model to
 * the controller inside a background action with localized progress, success and error messages.
 * Load and save errors are shown as toasts instead of being thrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList.Tabs
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-server/distribution-lists/settings")]
    public partial class General : EditDistributionListBase
    {
        private DistributionListEditGeneralUi _model;

        protected override async Task InitializeAsync()
        {
            try
            {
                // The fetch takes the list id before the organization id, while the update call
                // below takes the organization id first.
                _model = await DistributionListController.GetDistributionListEditGeneralSettings(DistributionListId, OrgItemId, PackageId);
                // When the model has no manager list, the manager selection keeps whatever value
                // it already had.
                if (_model.ManagerAccount != null)
                {
                    // Each manager becomes a row carrying its name, display name, type and id, so
                    // the picker can show it.
                    _selectedManagedByAccounts = _model.ManagerAccount.Select(a => new
                        ExchangeAccountRow
                        {
                            AccountName = a.AccountName,
                            DisplayName = a.DisplayName,
                            AccountType = a.AccountType,
                            AccountId = a.AccountId
                        }).ToArray();
                }
                if (_model.MembersAccounts != null)
                {
                    _selectedMembers = _model.MembersAccounts.ToList();
                }
            }
            catch (Exception ex)
            {
                // If the fetch throws, _model stays unassigned and only a toast is shown.
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        /// <summary>
        /// Copies the member selection into the model as a new array, so the model does not share
        /// the selection list.
        /// </summary>
        private void PopulateModel()
        {
            _model.MembersAccounts = _selectedMembers.ToArray();
        }

        private async Task SubmitAsync()
        {
            try
            {
                await BackgroundActions.RunActionAsync(
                    async () =>
                    {
                        // Sends the whole model, including ManagerAccount as last set by
                        // OnUsersChanged.
                        await DistributionListController.UpdateDistributionListGeneralSettings(OrgItemId, DistributionListId,
                            _model);
                    },
                    LocalizationHelper.Localize<General>(this, "Init.General"),
                    LocalizationHelper.Localize<General>(this, "Success.General"),
                    LocalizationHelper.Localize<General>(this, "Error.General")
                );
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        private void OnUsersChanged(ExchangeAccountRow[] selection)
        {
            _selectedManagedByAccounts = selection ?? Array.Empty<ExchangeAccountRow>();
            // Only AccountName is carried into the model for each manager, and a null selection
            // clears the managers to an empty array rather than null.
            _model.ManagerAccount = selection?
                .Select(s => new ExchangeAccountUi { AccountName = s.AccountName })
                .ToArray() ?? Array.Empty<ExchangeAccountUi>();
        }
    }
}
