/*
 * Code-behind for a Blazor component that adds and removes IP security addresses for a WordPress
 * website identified by WebsiteId. Opening the modal creates a fresh address bound to the edit
 * form; saving validates it, sends it through the injected website controller and shows a success
 * or error toast. Both add and delete end by reloading the table, whatever the outcome, and delete
 * keeps the address being removed in a field while its call runs.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WordPress
{
    public partial class IpSecurity
    {
        private ISimpleTable _table;
        private ModalDialog _ipAddressModal;
        private EditForm _editForm;
        /// <summary>
        /// Replaced each time the dialog opens, so values from an earlier entry do not carry over;
        /// it stays null until the first open, which SaveIpAddress checks.
        /// </summary>
        private WebIpSecurityAddressUi _newIpSecurityAddress;
        private WebIpSecurityAddressUi _ipSecurityAddressForLoading;
        
        [Parameter]
        public int WebsiteId { get; set; }

        [Inject]
        private IJSRuntime JS { get; set; }
        
        [Inject]
        private IWebsiteController WebsiteController { get; set; }
        
        private async Task OpenModalDialog()
        {
            _newIpSecurityAddress = new WebIpSecurityAddressUi();
            
            await _ipAddressModal.OpenDialog();
        }
        
        private async Task SaveIpAddress()
        {
            // Returning here skips the finally block, so a failed validation leaves the dialog
            // open with the entry intact.
            if (_newIpSecurityAddress is null || await _editForm.Validate() == false)
            {
                return;
            }
            
            try
            {
                _ipAddressModal.SetInProcess(true);
                
                await WebsiteController.AddIpSecurityForWordPress(
                    WebsiteId,
                    _newIpSecurityAddress
                );

                await JsHelper.ToastSuccess(
                    JS,
                    LocalizationHelper.Localize<IpSecurity>(this, "AddIpAddressSuccess")
                );
            }
            catch (Exception exception)
            {
                await ErrorHelper.ToastError(JS, exception);
            }
            finally
            {
                // Runs even when the controller call throws, so a failed add still closes the
                // dialog and discards the entry after the error toast.
                _ipAddressModal.SetInProcess(false);
                
                await _ipAddressModal.Close();
                await _table.Reload(false);
            }
        }

        private async Task DeleteIpAddress(WebIpSecurityAddressUi ipSecurityAddress)
        {
            try
            {
                // Set before the call and cleared in finally, so it refers to an address only
                // while its removal is pending.
                _ipSecurityAddressForLoading = ipSecurityAddress;
                
                await WebsiteController.RemoveIpSecurityForWordPress(
                    WebsiteId,
                    ipSecurityAddress
                );

                await JsHelper.ToastSuccess(
                    JS,
                    LocalizationHelper.Localize<IpSecurity>(this, "DeleteIpAddressSuccess")
                );
            }
            catch (Exception exception)
            {
                await ErrorHelper.ToastError(JS, exception);
            }
            finally
            {
                _ipSecurityAddressForLoading = null;
                
                await _table.Reload(false);
            }
        }
    }
}
