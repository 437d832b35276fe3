/*
 * A Blazor page for signed-in users that collects IP security entries in memory and submits them
 * as a secured location under a website's content path. On initialisation it loads the website to
 * read its content root. Entries are added through a modal form that must validate, or removed
 * from the list, and the table reloads after each change by reading the list through
 * GetIpSecurityAddresses. CreateSecureFolder turns the chosen location into a path relative to the
 * content root, sends it with every entry, and then returns to the website's IP access tab.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using static TalleRex.Core.WebPortal.Components.Helpers.JsHelper;
using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.IpSecureFolders.Add;

/// <summary>
/// The index page allows user to add an IpSecureFolder to a website.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/web/websites/add-secure-folder")]
// ReSharper disable once ClassNeverInstantiated.Global
public partial class Index : ComponentBase
{
    /// <summary>
    /// The id of the package the component is in.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// The id of the website.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int WebsiteId { get; set; }

    [Inject]
    private NavigationManager Nav { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    [Inject]
    private IWebsiteController WebsiteController { get; set; }

    #region Component Init

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // If GetWebsite returns null, _startPath stays null, and CreateSecureFolder will then
            // refuse to submit.
            var website = await WebsiteController.GetWebsite(WebsiteId);
            _startPath = website?.ContentPath;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "AddIpSecureFolderError"), 5000);
        }
        finally
        {
            // Runs on success and on failure, so the page never stays stuck in its loading state.
            _isPageLoading = false;
        }
    }

    #endregion

    #region Backed fields

    private string _startPath;
    private string _locationPath;
    private bool _isButtonLoading;
    private bool _isPageLoading = true;

    /// <summary>
    /// This list is the only store of entries until submit. Nothing is saved to the server when an
    /// entry is added or removed.
    /// </summary>
    private readonly List<WebIpSecurityAddressUi> _ipSecurityAddresses = [];

    private ISimpleTable _table;

    private ModalDialog _ipAddressModal;
    private EditForm.EditForm _editForm;

    private WebIpSecurityAddressUi _newIpSecurityAddress;
    private WebIpSecurityAddressUi _ipSecurityAddressForLoading;
    #endregion

    /// <summary>
    /// Returns an array copy of the list, so the table works on a snapshot rather than the live
    /// list.
    /// </summary>
    private Task<WebIpSecurityAddressUi[]> GetIpSecurityAddresses()
        => Task.FromResult(_ipSecurityAddresses.ToArray());

    private async Task CreateSecureFolder()
    {
        // Both paths must be non-blank. Otherwise the method returns without a toast or any other
        // feedback.
        if (string.IsNullOrWhiteSpace(_locationPath) || string.IsNullOrWhiteSpace(_startPath))
        {
            return;
        }

        try
        {
            _isButtonLoading = true;
            // Example: with start C:\sites\a and location C:\sites\a\admin\x, the first Replace
            // gives admin\x and the last gives admin/x. The second Replace covers a location equal
            // to the root, which gives an empty string.
            string relativePath = _locationPath
                .Replace(_startPath + "\\", string.Empty, StringComparison.OrdinalIgnoreCase)
                .Replace(_startPath, string.Empty, StringComparison.OrdinalIgnoreCase)
                .Replace('\\', '/');

            await WebsiteController.AddIpSecurityRangeForLocation(WebsiteId, relativePath, _ipSecurityAddresses.ToArray());

            await JS.ToastSuccess(LocalizationHelper.Localize(this, "AddIpSecureFolderSuccess"), null, 5000);
            // The page redirects only after success. On an error the user stays on the page with
            // their entries intact.
            RedirectBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "AddIpSecureFolderError"), 5000);
        }
        finally
        {
            _isButtonLoading = false;
        }
    }

    private async Task OpenModalDialog()
    {
        // A fresh instance is needed because saved entries are stored by reference. Reusing the
        // old object would edit an entry that is already in the list.
        _newIpSecurityAddress = new WebIpSecurityAddressUi();
        await _ipAddressModal.OpenDialog();
    }

    private async Task SaveIpAddress()
    {
        // The null check covers a save before the modal was ever opened. Failed validation keeps
        // the dialog open.
        if (_newIpSecurityAddress == null || !await _editForm.Validate())
        {
            return;
        }

        _ipSecurityAddresses.Add(_newIpSecurityAddress);
        await _ipAddressModal.Close();

        await _table.Reload(false);
    }

    private async Task DeleteIpAddress(WebIpSecurityAddressUi ipSecurityAddress)
    {
        _ipSecurityAddressForLoading = ipSecurityAddress;

        // List.Remove removes the first entry equal to the argument and does nothing if none
        // matches.
        _ipSecurityAddresses.Remove(ipSecurityAddress);

        _ipSecurityAddressForLoading = null;
        await _table.Reload(false);
    }

    private void RedirectBack()
    {
        // Builds the package's website edit URL with the website id and tab set to IPAccess.
        // forceLoad false navigates inside the client app without a full page reload.
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceWebSites_EditItem, null, PackageId, null,
                new QueryParams
                {
                    { QueryParam.Websites_ItemId, WebsiteId.ToString() },
                    { new QueryParam("tab"), WebsiteTabsUi.IPAccess.ToString() }
                }),
            forceLoad: false);
    }
}
