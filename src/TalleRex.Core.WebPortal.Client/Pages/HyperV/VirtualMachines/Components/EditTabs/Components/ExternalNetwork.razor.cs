/*
 * Code-behind for a Blazor component that lists a virtual machine's external IP addresses and lets
 * the user add, delete or mark one as primary. On initialization it loads the addresses for Id
 * through the injected controller and picks out the primary one. Each action reads the bound table
 * or add model, calls the controller, then refetches the addresses, reloads the table and shows a
 * success toast. Any exception is caught and shown as an error toast, localized per action, and
 * actions do nothing while the table reference is null.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs.Components {
    public partial class ExternalNetwork {

        #region Inject Properties

        /// <summary>
        /// JS
        /// </summary>
        [Inject]
        public IJSRuntime Js { get; set; } = null!;

        [Inject]
        public IVirtualMachinesController VirtualMachinesController { get; set; } = null!;

        [Inject]
        public NavigationManager NavigationManager { get; set; } = null!;
        #endregion

        #region Public Parameters

        /// <summary>
        ///     Virtual Machine Id
        /// </summary>
        [Parameter]
        public int Id { get; set; }

        [Parameter]
        public bool ManageAllowed { get; set; }

        [Parameter]
        public int PackageId { get; set; }

        #endregion
        #region Private Fields
        /// <summary>
        /// Null until the first fetch completes; each refresh replaces the whole array.
        /// </summary>
        private NetworkAdapterIPAddressUi[]? _ipAddresses;
        /// <summary>
        /// Stays null when no fetched address has IsPrimary set, since Array.Find returns the
        /// default in that case.
        /// </summary>
        private NetworkAdapterIPAddressUi? _primaryAddress;
        private SimpleTable<NetworkAdapterIPAddressUi>? _table;
        /// <summary>
        /// Holds the add dialog's input; AddExternalAddresses reads IsRandom, RandomAddressesCount
        /// and IpAddresses from it.
        /// </summary>
        private ExternalNetworkEditModel _addressModel = new ExternalNetworkEditModel();
        private ModalDialog? _modal;
        /// <summary>
        /// Set for the duration of a fetch and cleared in the finally block, so it resets even when
        /// loading fails.
        /// </summary>
        private bool _isLoading;
        #endregion
        #region Base Method Overrides

        protected override async Task OnInitializedAsync() {
            await base.OnInitializedAsync();
            await GetIpAddresses();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Get Ip Adresses
        /// </summary>
        private async Task GetIpAddresses() {
            try {
                _isLoading = true;
                _ipAddresses = await VirtualMachinesController.GetExternalNetworkAdapterIpAddresses(Id);
                // If several addresses are flagged primary, Array.Find returns the first of them
                // in array order.
                _primaryAddress = Array.Find(_ipAddresses, x => x.IsPrimary);
            }
            catch (Exception e) {
                await ErrorHelper.ToastError(Js, e);
            }
            finally {
                _isLoading = false;
            }
        }

        /// <summary>
        /// Set Primary External
        /// </summary>
        private async Task SetPrimaryExternal() {
            try {
                if (_table != null) {
                    // Only the first selected row is used; with no selection First throws
                    // InvalidOperationException, which the catch below shows as the set-primary
                    // error toast.
                    int addressesId = _table.Selected.Select(x => x.AddressId).First();
                    await VirtualMachinesController.SetVirtualMachinePrimaryExternalIPAddress(Id, addressesId);
                    // The address array is refetched before the table reload so the table picks up
                    // the changed primary flag.
                    await GetIpAddresses();
                    await _table.Reload(true);
                    await JsHelper.ToastSuccess(Js);
                }
            }
            catch (Exception e) {
                await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<ExternalNetwork>(this, "ErrorVpsSetPrimaryIPAddress"));
            }
        }

        /// <summary>
        /// Delete External
        /// </summary>
        private async Task DeleteExternal() {
            // Confirmation happens outside the try, and declining returns before any server call.
            bool confirm = await JsHelper.Confirm(Js, LocalizationHelper.Localize<ExternalNetwork>(this, "DeleteMessage"));
            if (!confirm)
                return;
            try {
                if (_table != null) {
                    // All selected rows are sent in one request, so several addresses can be
                    // deleted at once.
                    int[] addressesId = _table.Selected.Select(x => x.AddressId).ToArray();
                    await VirtualMachinesController.DeleteVirtualMachineExternalIPAddresses(Id, addressesId);
                    await GetIpAddresses();
                    await _table.Reload(true);
                    await JsHelper.ToastSuccess(Js);
                }
            }
            catch (Exception e) {
                await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<ExternalNetwork>(this, "ErrorVpsDeleteIPAddress"));
            }
        }

        /// <summary>
        /// Add External
        /// </summary>
        private async Task AddExternalAddresses() {
            try {
                if (_table != null) {
                    // A null random count is sent as 0.
                    await VirtualMachinesController.AddVirtualMachineExternalIPAddresses(Id, _addressModel.IsRandom, _addressModel.RandomAddressesCount ?? 0, _addressModel.IpAddresses);
                    // The dialog is closed before the refresh, so it is only closed when the add
                    // call succeeded.
                    await _modal?.Close()!;
                    await GetIpAddresses();
                    await _table.Reload(true);
                    await JsHelper.ToastSuccess(Js);
                }
            }
            catch (Exception e) {
                await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<ExternalNetwork>(this, "ErrorVpsAddIPAddress"));
            }
        }
        #endregion
    }
}
