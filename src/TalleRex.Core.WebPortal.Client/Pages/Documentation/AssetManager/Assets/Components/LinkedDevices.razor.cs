/*
 * Lists the devices linked to an asset and lets the user link or unlink them. The table gets its
 * rows through GetDataSource. LinkDevices opens a modal, and LinkDevicesOkClick associates each
 * entry in _devicesToLink one call at a time, then reloads the table and clears the list. Unlink
 * asks for confirmation before it dissociates a device. Both operations show a spinner for their
 * whole run, dispose it in finally, and report errors as toasts. _canLinkDevices is computed once
 * at initialization from the current user.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation;
using System.Threading.Tasks;
using System;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components
{
    [Layout(typeof(MainLayout))]
    public partial class LinkedDevices : ComponentBase
    {
        [Parameter]
        public int UserId { get; set; }

        [Parameter]
        public int AssetId { get; set; }

        [Parameter]
        [EditorRequired]
        public string Title { get; set; }

        [Parameter]
        [EditorRequired]
        public string IconClass { get; set; }

        private async Task Unlink(int accountId)
        {
            var spinner = await JsHelper.ShowSpinner(js);

            try
            {
                // The confirmation sits inside the try block, so the spinner is still disposed
                // when the user cancels; a cancel changes nothing.
                if (await JsHelper.Confirm(js, LocalizationHelper.Localize<LinkedDevices>(this, "UnlinkConfirm")))
                {
                    await assetManager.DissociateDevice(AssetId, accountId);
                    // Reloaded only after the dissociation call returns, so the list matches the
                    // server state.
                    await _table.Reload(true);
                    await JsHelper.ToastSuccess(js);
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(js, e);
            }
            finally
            {
                // ShowSpinner can return null here, so the spinner is disposed only when one was
                // created.
                if(spinner != null)
                    await spinner.DisposeAsync();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            var currentUser = await AuthStateProvider.GetCurrentUser();
            // Evaluated only once, so a permission change takes effect only when the component is
            // created again.
            _canLinkDevices = DocTagPermissions.CanTagDevices(currentUser);
            await base.OnInitializedAsync();
        }

        private ISimpleTable _table = null;
        private ModalDialog _linkDevicesModal;
        /// <summary>
        /// Starts empty, so confirming the modal with nothing selected makes no associations but
        /// still reloads the table.
        /// </summary>
        private Select2Item[] _devicesToLink = Array.Empty<Select2Item>();
        private bool _canLinkDevices;

        private async Task LinkDevices()
        {
            await _linkDevicesModal.OpenDialog();
        }

        private async Task LinkDevicesOkClick()
        {
            var spinner = await JsHelper.ShowSpinner(js);
            try
            {
                foreach (var item in _devicesToLink)
                {
                    // Each item's Value is parsed as the device account id, and its Text is passed
                    // along as the label. A non-numeric Value throws FormatException, which skips
                    // the remaining items and the table reload, while the devices already
                    // associated stay linked.
                    await assetManager.AssociateDevice(UserId, AssetId, int.Parse(item.Value), item.Text);
                }
                await _table.Reload(true);
                // Cleared only after every association succeeds; after a failure the selection is
                // kept.
                _devicesToLink = Array.Empty<Select2Item>();
                await JsHelper.ToastSuccess(js);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(js, e);
            }
            finally
            {
                if(spinner != null)
                    await spinner.DisposeAsync();
            }
        }

        private async Task<DocTag[]> GetDataSource()
        {
            // Rows come straight from the controller for the current AssetId, without filtering.
            return await assetManager.GetDevices(AssetId);
        }

        [Inject]
        private AuthStateProvider AuthStateProvider { get; set; }

        [Inject]
        private IJSRuntime js { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        private IAssetManagerAssetsController assetManager { get; set; }
    }
}
