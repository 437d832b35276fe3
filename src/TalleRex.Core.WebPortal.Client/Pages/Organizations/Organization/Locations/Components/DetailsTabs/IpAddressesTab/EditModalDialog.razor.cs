/*
 * Modal editor for a single location IP address. OpenDialog shows the modal in a loading state,
 * then LoadData fetches the address by id into Model. SubmitAsync validates the form and passes to
 * HandleSubmit, which saves through the controller with PackageId and OrgItemId, closes the modal,
 * shows a toast and raises OnFormSubmitted. The shared _loadVersion counter and _isOpen flag let a
 * fetch that finishes after a newer load, or after ClearModel, drop its result instead of
 * overwriting state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Locations.Components.DetailsTabs.IpAddressesTab
{
    public partial class EditModalDialog : ComponentBase
    {
        private ModalDialog _modal = default!;
        private EditForm? _form;
        private bool _isLoading;
        private bool _isSaving;
        private bool _isOpen;
        private int _addressId;
        /// <summary>
        /// LoadData and ClearModel each increment this counter, and a fetch keeps its result only
        /// if the counter still matches the value it captured.
        /// </summary>
        private int _loadVersion;

        [Inject]
        private IJSRuntime JS { get; set; } = default!;

        [Inject]
        private IStringLocalizer<EditModalDialog> Localize { get; set; } = default!;

        [Inject]
        private ILocationIpAddressesController LocationIpAddressesController { get; set; } = default!;

        [Parameter]
        public int OrgItemId { get; set; }

        [Parameter]
        public int PackageId { get; set; }

        [Parameter]
        public EventCallback OnFormSubmitted { get; set; }

        protected LocationIpAddressUi? Model { get; set; }

        public async Task OpenDialog(int addressId)
        {
            // Ignores calls while a dialog is already open, so a second open cannot restart the
            // load.
            if (_modal == null || _isOpen)
                return;

            _isOpen = true;
            _addressId = addressId;
            // Cleared before the modal opens so the previous address is not shown while the new
            // one loads.
            Model = null;
            _isLoading = true;
            StateHasChanged();

            await _modal.OpenDialog();

            await LoadData();
        }

        private Task Reload() => LoadData();

        private async Task LoadData()
        {
            var version = ++_loadVersion;
            _isLoading = true;

            try
            {
                var result = await LocationIpAddressesController.GetIpAddress(_addressId);

                // Example: a load captures version 1, ClearModel raises the counter to 2, and the
                // reply that arrives afterwards sees 1 != 2 and is discarded.
                if (version != _loadVersion || !_isOpen)
                    return;

                Model = result;
            }
            catch (Exception ex)
            {
                if (version != _loadVersion || !_isOpen)
                    return;

                Model = null;
                await ErrorHelper.ToastError(JS, ex, Localize["Message_GetIpInformationFailed"], 5000);
            }
            finally
            {
                // Only the current load clears the loading flag, so a late stale fetch cannot end
                // the loading state of a newer one.
                if (version == _loadVersion && _isOpen)
                {
                    _isLoading = false;
                    StateHasChanged();
                }
            }
        }

        private async Task SubmitAsync()
        {
            if (_isSaving || Model == null || _form == null || !await _form.Validate())
                return;

            await HandleSubmit();
        }

        private async Task HandleSubmit()
        {
            if (_isSaving || Model == null)
                return;

            _isSaving = true;

            try
            {
                await LocationIpAddressesController.UpdateIpAddress(PackageId, OrgItemId, Model);

                // If the update throws, the catch skips closing, and the dialog stays open with
                // the edited Model.
                await CloseDialog();
                await JsHelper.ToastSuccess(JS, Localize["Message_EditIpAddressesSuccess"]);

                if (OnFormSubmitted.HasDelegate)
                    await OnFormSubmitted.InvokeAsync();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, Localize["Message_EditIpAddressesFailed"], 5000);
            }
            finally
            {
                _isSaving = false;
            }
        }

        private async Task CloseDialog()
        {
            if (_modal != null)
                await _modal.Close();
        }

        private void ClearModel()
        {
            _isOpen = false;
            // Bumping the counter invalidates any fetch still in flight.
            _loadVersion++;
        }
    }
}
