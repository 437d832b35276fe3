/*
 * Blazor page for changing the licenses of a set of accounts in one organization item. On load it
 * builds a ChangeUsersLicensesModel from the query-string values and the injected licenses
 * controller. Dropdown events pass through OnNewLicenseSelectionChanged into that model.
 * ApplyChanges sends the model's action data back through the same controller. A non-negative
 * result shows a success toast and leaves for the users page; any other result shows an error
 * toast and the page stays open.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers
{
    [Route("/organizations/organization/active-users/change-users-licenses")]
    [Layout(typeof(MainLayout))]
    [Authorize]
    public partial class ChangeUsersLicenses : ComponentBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        /// <summary>
        /// Bound from the query key with the property's own name and handed unchanged to the model
        /// factory, so it can be null when the key is absent.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery]
        public string? AccountIds { get; set; } = null;

        [Inject]
        IJSRuntime JsRuntime { get; set; } = null!;

        [Inject]
        private IStringLocalizer<ChangeUsersLicenses> Localize { get; set; } = null!;

        [Inject]
        NavigationManager NavigationManager { get; set; } = null!;

        [Inject]
        IChangeO365LicensesController ChangeO365LicensesProxy { get; set; } = null!;

        ChangeUsersLicensesModel _changeUsersLicensesModel = null!;

        override protected async Task OnInitializedAsync()
        {
            // Every handler below uses this model with no null check, so it must be assigned here
            // before any user interaction.
            _changeUsersLicensesModel = await ChangeUsersLicensesModel.CreateChangeUsersLicensesModel(
                OrgItemId,
                AccountIds,
                ChangeO365LicensesProxy);
        }

        private void OnNewLicenseSelected(int licenseLineId, string newOfferId)
        {
            _changeUsersLicensesModel.SetNewLicenseSelected(licenseLineId, newOfferId);
            StateHasChanged();
        }

        private void ClearItems(int licenseLineId)
        {
            // Clearing goes through the same model method as selecting, with an empty offer id.
            _changeUsersLicensesModel.SetNewLicenseSelected(licenseLineId, string.Empty);
            StateHasChanged();
        }

        private async Task ApplyChanges()
        {
            // The action list is materialized to an array before the async call, so the data sent
            // reflects the model at the moment Apply is pressed.
            string[] actionData = _changeUsersLicensesModel.GetActionsData(OrgItemId).ToArray();
            int result = await ChangeO365LicensesProxy.ApplyChanges(OrgItemId, actionData);

            // Zero counts as success, as does any other non-negative value.
            _changesResult = result >= 0;

            if (_changesResult.GetValueOrDefault())
            {
                await JsHelper.ToastSuccess(JsRuntime, Localize["SuccessMessage"]);
                // Navigation happens only after the success toast call has completed.
                ExitToActiveUsers();
            }
            else
            {
                await JsHelper.ToastError(JsRuntime, Localize["ErrorMessage"]);
            }
        }

        private static DropdownSelectorItem<string>[] GetNewOffers(LicenseLine licenseLine)
        {
            // Offers flagged as removed by quota or as already selected are hidden. Disabled
            // offers stay listed but are passed in with their Disabled flag.
            return licenseLine
                .NewLicenseOffers
                .Where(o => !o.RemovedByQuota && !o.RemovedBecauseSelectedAlready)
                .Select(o => new DropdownSelectorItem<string>(o.OfferId, o.DisplayName, o.Disabled, null))
                .ToArray();
        }

        private static string GetNewOfferSelected(LicenseLine licenseLine)
        {
            // Applies the same visibility filter as GetNewOffers and returns null through
            // FirstOrDefault when no visible offer is selected.
            return licenseLine.NewLicenseOffers
                .Where(o => !o.RemovedByQuota && !o.RemovedBecauseSelectedAlready && o.Selected)
                .Select(o => o.OfferId)
                .FirstOrDefault();
        }

        /// <summary>
        /// Null until ApplyChanges has run, then holds whether the last apply succeeded.
        /// </summary>
        private bool? _changesResult = null;

        private void OnNewLicenseSelectionChanged(int licenseLineId, string newOfferId)
        {
            // Null and empty ids both clear the line; any other id selects it.
            if (string.IsNullOrEmpty(newOfferId))
            {
                ClearItems(licenseLineId);
            }
            else
            {
                OnNewLicenseSelected(licenseLineId, newOfferId);
            }
        }

        private void ExitToActiveUsers()
        {
            var usersPageUrl = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Users, null, PackageId, OrgItemId);
            // With forceLoad false the browser does not fully reload, so this stays a client-side
            // navigation.
            NavigationManager.NavigateTo(usersPageUrl, forceLoad: false);
        }
    }
}
