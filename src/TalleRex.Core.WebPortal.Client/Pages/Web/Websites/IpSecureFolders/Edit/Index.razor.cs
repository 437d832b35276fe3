/*
 * Blazor page for managing the IP address restrictions on a single folder of a website, reading
 * the website id, package id and folder path from the query string. Adding an address opens a
 * modal with a fresh model, validates the form, sends the entry to the website controller and
 * reloads the table. Deleting one entry, or removing every restriction on the folder, also goes
 * through the controller, and toasts report each outcome. After every restriction is removed, the
 * page navigates back to the website's edit page.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.IpSecureFolders.Edit
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/web/websites/edit-secure-folder")]
    public partial class Index : ComponentBase
    {
        /// <summary>
        /// Set to true only while DeleteIpSecure is awaiting the controller, and reset in its
        /// finally block.
        /// </summary>
        private bool _isButtonLoading;
        /// <summary>
        /// Component reference that is reloaded after every add or delete attempt, whether it
        /// succeeded or failed.
        /// </summary>
        private ISimpleTable? _table;

        private TalleRex.Core.WebPortal.Components.FormControls.ModalDialog? _ipAddressModal;
        private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm? _editForm;
        
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int WebsiteId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        /// <summary>
        /// A null or empty value stands for the root folder, as GetLocationTitle shows, and it is
        /// passed unchanged to every controller call.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "path")]
        public string? Location { get; set; }

        /// <summary>
        /// Replaced with a new instance each time the dialog opens, so values from an earlier entry
        /// never carry over.
        /// </summary>
        private WebIpSecurityAddressUi? _newIpSecurityAddress;
        /// <summary>
        /// Holds the entry whose delete is in progress; DeleteIpAddress clears it in its finally
        /// block.
        /// </summary>
        private WebIpSecurityAddressUi? _ipSecurityAddressForLoading;

        /// <summary>
        /// Returns the path as given, or the localized "RootFolder" text when no path was supplied.
        /// </summary>
        private string GetLocationTitle()
        {
            if (!string.IsNullOrEmpty(Location))
            {
                return Location;
            }

            return LocalizationHelper.Localize<Index>(this, "RootFolder");
        }

        private async Task OpenModalDialog()
        {

               _newIpSecurityAddress = new WebIpSecurityAddressUi();
            await _ipAddressModal.OpenDialog();
        }

        private async Task SaveIpAddress()
        {
            // Nothing is sent unless a model exists and the form validates; otherwise the dialog
            // stays open.
            if (_newIpSecurityAddress is not null
                && await _editForm.Validate() is true)
            {
                try
                {
                    _ipAddressModal.SetInProcess(true);
                    await WebsiteController.AddIpSecurityForLocation(WebsiteId, Location, _newIpSecurityAddress);
                    await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Index>(this, "AddIpAddressSuccess"));
                }
                catch (Exception ex)
                {
                    await ErrorHelper.ToastError(JS, ex);
                }
                finally
                {
                    _ipAddressModal.SetInProcess(false);
                    await _ipAddressModal.Close();
                    await _table.Reload(false);
                }
            }
        }

        private async Task DeleteIpAddress(WebIpSecurityAddressUi ipSecurityAddress)
        {
            try
            {
                _ipSecurityAddressForLoading = ipSecurityAddress;
                await WebsiteController.RemoveIpSecurityForLocation(WebsiteId, Location, ipSecurityAddress);
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Index>(this, "DeleteIpAddressSuccess"));
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _ipSecurityAddressForLoading = null;
                await _table.Reload(false);
            }
        }

        /// <summary>
        /// Removes every IP rule for this folder at once and redirects only when the call succeeds.
        /// On failure it shows a localized error and stays on the page.
        /// </summary>
        private async Task DeleteIpSecure()
        {
            try
            {
                _isButtonLoading = true;
                await WebsiteController.RemoveAllIpSecurityForLocation(WebsiteId, Location);
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Index>(this, "DeleteIpSecureFolderSuccess"));
                RedirectBack();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Index>(this, "DeleteIpSecureFolderError"));
            }
            finally
            {
                _isButtonLoading = false;
            }
        }

        /// <summary>
        /// Builds the website edit URL with the package id, the website id as item id and tab set
        /// to IPAccess, so the user lands on the IP access tab.
        /// </summary>
        private void RedirectBack()
        {
            Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceWebSites_EditItem, 
                null,
                PackageId,
                null,
                new QueryParams()
                {
                    {QueryParam.Websites_ItemId, WebsiteId.ToString()},
                    {
                        new QueryParam("tab"),
                        WebsiteTabsUi.IPAccess.ToString()
                    }
                }));
        }

        [Inject]
        private NavigationManager Nav { get; set; } = null!;

        [Inject]
        private IJSRuntime JS { get; set; } = null!;

        [Inject]
        private IWebsiteController WebsiteController { get; set; } = null!;
    }
}
