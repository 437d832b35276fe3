/*
 * Backs a component that lists the domain pointers of one website and lets the user remove a
 * pointer after confirming in a modal dialog. Rows come from the website controller, and their
 * certificates decide whether a certificate column is shown. The chosen row is kept in
 * _selectedPointer from the moment the dialog opens until RemovePointer uses it. Removal deletes
 * the pointer, may trim the domain from a certificate and request a renewal, reloads the table and
 * shows a toast.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WebsitePointers
{
    public partial class WebsitePointers
    {
        private ISimpleTable _table;
        private ModalDialog _removePointerModal;
        private WebsitePointerRow[] _websitePointers;
        private bool _certificateColumnVisible;
        /// <summary>
        /// -1 means no delete is running; RemovePointer sets it to the domain id being deleted and
        /// resets it in finally, even when a call throws.
        /// </summary>
        private int _domainIdForDeleteLoading = -1;
        private WebsitePointerRow _selectedPointer;

        [Parameter]
        public int WebsiteId { get; set; }

        [Parameter]
        public int PackageId { get; set; }

        [Parameter]
        public EventCallback<string> NavigateRequested { get; set; }

        [Inject]
        private NavigationManager Nav { get; set; }

        [Inject]
        private IJSRuntime Js { get; set; }

        [Inject]
        private IStringLocalizer<WebsitePointers> Loc { get; set; }

        [Inject]
        private IWebsiteController WebsiteController { get; set; }

        private async Task<WebsitePointerRow[]> GetWebsitePointers()
        {
            this._websitePointers = await this.WebsiteController.GetWebsitePointerRows(this.WebsiteId);
            // The column appears only if at least one row has a certificate, so an empty result
            // hides it.
            this._certificateColumnVisible = this._websitePointers.Any(p => p.SslCertificate != null);
            return this._websitePointers;
        }

        private string IsSslInstalled(bool? isSslInstalled)
        {
            // Both null and false map to "No".
            return isSslInstalled is true ? this.Loc["Yes"] : this.Loc["No"];
        }

        private async Task OpenRemovePointerModal(WebsitePointerRow pointer)
        {
            await this._removePointerModal.OpenDialog();
            this._selectedPointer = pointer;
        }

        private async Task RemovePointer()
        {
            try
            {
                if (_selectedPointer == null)
                    return;

                this._domainIdForDeleteLoading = this._selectedPointer.DomainId;

                await this.WebsiteController.DeleteWebsitePointer(
                    this._selectedPointer.DomainId,
                    this.WebsiteId);

                // Runs only for pointers with SSL installed or a Let's Encrypt certificate, and
                // only after the delete call has returned without throwing.
                if (this._selectedPointer.IsSslInstalled
                    || this._selectedPointer.SslCertificate?.IsLetsEncryptCertificate is true)
                {
                    var sslCertificate = this._selectedPointer.SslCertificate;
                    if (!string.IsNullOrEmpty(sslCertificate?.San))
                    {
                        var hostNames = sslCertificate.San.Split(',');
                        if (hostNames.Contains(this._selectedPointer.WebsiteDomain))
                        {
                            // The new SAN is written onto the certificate object held by the
                            // selected row before it is sent for renewal.
                            sslCertificate.San = string.Join(
                                ",",
                                hostNames.Where(o => o != this._selectedPointer.WebsiteDomain));

                            await this.WebsiteController.RenewLetsEncryptCertificate(sslCertificate);
                        }
                    }
                }

                await this._table.Reload();

                await JsHelper.ToastSuccess(this.Js, this.Loc["RemovePointerSuccess"]);
            }
            catch (Exception ex)
            {
                // A failure in delete, renewal or reload lands here. If only the renewal or reload
                // fails, the pointer has already been deleted.
                await ErrorHelper.ToastError(
                    this.Js,
                    ex,
                    this.Loc["RemovePointerError"]);
            }
            finally
            {
                this._domainIdForDeleteLoading = -1;
            }
        }

        private string GetAddPointerUrl()
        {
            // Builds the add-pointer address for this package, passing the website id as a query
            // parameter.
            return UrlInfo.BuildUrl(
                Control.SpaceWebSites_AddPointer,
                null,
                this.PackageId,
                null,
                new QueryParams { { QueryParam.Websites_ItemId, this.WebsiteId.ToString() } });
        }
    }
}
