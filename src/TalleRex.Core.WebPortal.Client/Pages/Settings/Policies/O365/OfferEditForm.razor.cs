/*
 * Backs a modal dialog that creates or edits an Office 365 offer. Open loads all data through
 * BindForm behind a spinner and shows the dialog only if loading produced an offer. BindForm fills
 * the private fields from the shared controller, and an empty offerId means a new offer. SaveOffer
 * validates the form, copies the offer id onto each price, then adds or updates the offer, writes
 * its references and service-level upgrades, and raises OfferSaved. OnResourceGroupsChanged drops
 * M365Administrators or PartnerTechnicianServiceDesk when the other one is newly picked.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.O365
{
    public partial class OfferEditForm : ComponentBase
    {
        [Inject]
        protected IJSRuntime Js { get; set; }

        [Inject]
        protected IMicrosoftOnlineSharedController MicrosoftOnlineSharedController { get; set; }

        private O365OfferEditUi _offerEdit;

        private CheckBoxListItem<O365ResourceGroupUi>[] _resourceGroupItems;

        private string[] _selectedOfferReferenceIds;

        private string[] _selectedServiceLevelOfferUpgradeIds;

        [Parameter]
        public EventCallback OfferSaved { get; set; }

        private Select2Item[] _offerReferences;

        private HostingPlanInfoUi[] _hostingPlans;

        private ModalDialog _modal;

        private bool _isEdit;

        private EditForm _form;

        private bool _isSaving;

        private O365ResourceGroupUi[] _selectedGroups;

        /// <summary>
        /// The label is the display name, then a space, then term duration, billing plan and
        /// agreement type joined by slashes.
        /// </summary>
        private static Select2Item BuildSelect2Item(O365OfferRow offer)
        {
            return new Select2Item(offer.OfferId, offer.DisplayName +
                $" {offer.TermDuration}/{offer.BillingPlan}/{offer.LicenseAgreementType.ToString()}");
        }

        /// <summary>
        /// The spinner is disposed in the finally block even if binding or opening the dialog
        /// throws. BindForm reports its own errors and leaves _offerEdit null, and the dialog then
        /// stays closed.
        /// </summary>
        public async Task Open(string offerId)
        {
            var spinner = await JsHelper.ShowSpinner(Js);
            try
            {
                await BindForm(offerId);
                if (_offerEdit == null) { return; }
                await _modal.OpenDialog();
                StateHasChanged();
            }
            finally
            {
                if (spinner != null) { await spinner.DisposeAsync(); }
            }
        }

        private async Task BindForm(string offerId)
        {
            try
            {
                // A null or empty offerId selects create mode. Each edit-only lookup below is then
                // skipped and replaced by an empty array.
                _isEdit = !string.IsNullOrEmpty(offerId);

                var offers = await MicrosoftOnlineSharedController.GetO365Offers(new O365OfferFilter());
                _offerReferences = offers.Data.Select(BuildSelect2Item).ToArray();

                // Null offer ids become empty strings, so the selection arrays never hold nulls.
                _selectedOfferReferenceIds = _isEdit 
                    ? (await MicrosoftOnlineSharedController.GetOfferReferences(offerId)).Select(x => x.OfferId ?? string.Empty).ToArray() 
                    : Array.Empty<string>();

                _selectedServiceLevelOfferUpgradeIds = _isEdit
                    ? (await MicrosoftOnlineSharedController.GetServiceLevelOfferUpgrades(offerId)).Select(x => x.OfferId ?? string.Empty).ToArray()
                    : Array.Empty<string>();

                _hostingPlans = _isEdit
                    ? await MicrosoftOnlineSharedController.GetHostingPlansForO365Offer(offerId) 
                    : Array.Empty<HostingPlanInfoUi>();

                // New offers start with the Corporate agreement type.
                _offerEdit = _isEdit
                    ? await MicrosoftOnlineSharedController.GetO365OfferByIdWithPrices(offerId)
                    : new O365OfferEditUi { LicenseAgreementType = O365AgreementTypeUi.Corporate };

                var resourceGroups = await MicrosoftOnlineSharedController.GetAllO365ResourceGroups();
                _resourceGroupItems = resourceGroups
                    .Select(x => new CheckBoxListItem<O365ResourceGroupUi> { Value = x, Label = LocalizationHelper.Localize<OfferEditForm>(this, x.Name ?? string.Empty) })
                    .ToArray();
                // The ticked groups are taken from the full resource group list and matched by Id,
                // not copied from the offer. This query is deferred and runs again for each group
                // tested in the Where below.
                var offerGroupIds = _offerEdit.ResourceGroups.Select(offerGroup => offerGroup.Id);
                _selectedGroups = resourceGroups.Where(x => offerGroupIds.Contains(x.Id)).ToArray();
            }
            catch (Exception ex)
            {
                // Clearing the offer on any failure makes Open skip the dialog. It also makes
                // SaveOffer and OnResourceGroupsChanged return at once.
                _offerEdit = null;
                await TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(Js, ex);
            }
        }

        private async Task SaveOffer()
        {
            // This return comes before _isSaving is set, so the reset in the outer finally does
            // not run for an invalid form.
            if (_offerEdit == null || !await _form.Validate()) { return; }

            // The saving flag and the in-process dialog state are cleared in the outer finally,
            // after both success and failure.
            _isSaving = true;
            _modal.SetInProcess(true);
            StateHasChanged();
            try
            {
                var spinner = await JsHelper.ShowSpinner(Js);
                try
                {
                    var prices = _offerEdit.Prices.ToList();
                    // Each price is stamped with the offer id before the add or update call. A new
                    // offer uses whatever id the form holds.
                    prices.ForEach(x => { x.OfferId = _offerEdit.OfferId; });
                    _offerEdit.Prices = prices.ToArray();

                    if (_isEdit)
                    {
                        await MicrosoftOnlineSharedController.UpdateO365Offer(_offerEdit);
                    }
                    else
                    {
                        await MicrosoftOnlineSharedController.AddO365Offer(_offerEdit);
                    }
                    // References and upgrades are written after the offer is saved, in both modes.
                    // If either call throws, the offer stays saved, an error toast appears and the
                    // dialog stays open because Close is never reached.
                    await MicrosoftOnlineSharedController.AddOfferReferences(_offerEdit.OfferId, _selectedOfferReferenceIds);
                    await MicrosoftOnlineSharedController.AddServiceLevelOfferUpgrades(_offerEdit.OfferId, _selectedServiceLevelOfferUpgradeIds);
                    await JsHelper.ToastSuccess(Js);
                    // The parent is notified only if it bound a handler, and before the dialog
                    // closes.
                    if (OfferSaved.HasDelegate) { await OfferSaved.InvokeAsync(); }
                    await _modal.Close();
                }
                finally
                {
                    if (spinner != null) { await spinner.DisposeAsync(); }
                }
            }
            catch (Exception ex)
            {
                await TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isSaving = false;
                _modal.SetInProcess(false);
                StateHasChanged();
            }
        }

        /// <summary>
        /// A group counts as newly picked when it is in the new selection but not yet on the offer.
        /// For example, the offer holds PartnerTechnicianServiceDesk and the user ticks
        /// M365Administrators. The selection then holds both, M365Administrators is new, and
        /// PartnerTechnicianServiceDesk is removed. If both groups were already on the offer,
        /// neither branch applies and both are kept.
        /// </summary>
        private void OnResourceGroupsChanged(O365ResourceGroupUi[] selectedGroups)
        {
            if(_offerEdit == null) { return; }
            if (Array.Exists(selectedGroups, x => x.Name.Equals(O365ResourceGroupsUi.M365Administrators.ToString(), StringComparison.InvariantCulture)) 
                && !Array.Exists(_offerEdit.ResourceGroups, x => x.Name.Equals(O365ResourceGroupsUi.M365Administrators.ToString(), StringComparison.InvariantCulture)))
            {
                selectedGroups = selectedGroups
                .Where(x => !x.Name.Equals(O365ResourceGroupsUi.PartnerTechnicianServiceDesk.ToString(), StringComparison.InvariantCulture))
                .ToArray();
            }
            else if (Array.Exists(selectedGroups, x => x.Name.Equals(O365ResourceGroupsUi.PartnerTechnicianServiceDesk.ToString(), StringComparison.InvariantCulture))
                && !Array.Exists(_offerEdit.ResourceGroups, x => x.Name.Equals(O365ResourceGroupsUi.PartnerTechnicianServiceDesk.ToString(), StringComparison.InvariantCulture)))
            {
                selectedGroups = selectedGroups
                .Where(x => !x.Name.Equals(O365ResourceGroupsUi.M365Administrators.ToString(), StringComparison.InvariantCulture))
                .ToArray();
            }
            // Writing the filtered array to both the offer and the selection field makes the
            // checkbox list show the removal.
            _offerEdit.ResourceGroups = _selectedGroups = selectedGroups;
        }
    }
}
