/*
 * Creates a virtual directory for a website. On initialization the settings object receives the
 * current user id from the menu defaults and the package and website ids from the query string.
 * CreateVirDir sends that object to the website controller, shows a success toast and opens the
 * edit page of the new directory, looked up by its name. On failure an error toast is shown and
 * the page stays as it is. RedirectBack returns to the website's edit page on its virtual
 * directories tab.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.VirtualDirectories.Add;

[Authorize]
[Route("/web/websites/add-vdir")]
[Layout(typeof(MainLayout))]
public partial class Index : ComponentBase
{
    /// <summary>
    /// Set for the duration of the save and cleared in finally, so it resets even when the save
    /// throws.
    /// </summary>
    private bool _isButtonLoading;
    private readonly WebVirtualDirectoryAddSettingsUi _virtualDirectory = new();

    #region Injections

    [Inject] private IWebsiteController WebsiteController { get; set; } = null!;
    [Inject] private IStringLocalizer<Index> Loc { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private NavigationManager Nav { get; set; } = null!;
    [Inject] private MenuSingleton Menu { get; set; } = null!;

    #endregion

    #region Parameters

    /// <summary>
    /// Both ids come from the query string and stay 0 when the parameter is absent.
    /// </summary>
    [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    
    [Parameter] [SupplyParameterFromQuery(Name = "id")] public int WebsiteId { get; set; }

    #endregion

    protected override async Task OnInitializedAsync()
    {
        await SetDefaultSettings();
    }

    private async Task SetDefaultSettings()
    {
        // Falls back to user id 0 when the defaults carry none.
        _virtualDirectory.UserId = (await Menu.Defaults.Value).UserId ?? 0;
        _virtualDirectory.PackageId = PackageId;
        _virtualDirectory.WebsiteId = WebsiteId;
    }

    private async Task CreateVirDir()
    {
        // The await using disposes the spinner on every exit from the method, including the error
        // path.
        await using var spinner = await JsHelper.ShowSpinner(JS, null, false);
        try
        {
            _isButtonLoading = true;
            // Save
            await WebsiteController.AddVirtualDirectory(_virtualDirectory);
            await JsHelper.ToastSuccess(JS, Loc["AddVirtualDirectorySuccess"], null);
            // Back to Edit page
            Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceWebSites_EditVirDir, packageId: PackageId,
                queryParams: new QueryParams
                {
                    { QueryParam.Websites_ItemId, WebsiteId.ToString() },
                    { QueryParam.Websites_VirDir, _virtualDirectory.VirtualDirectoryName }
                }));
        }
        catch (Exception e)
        {
            // Navigation happens only after a successful save, so on error the form keeps the
            // entered values.
            await ErrorHelper.ToastError(JS, e, Loc["AddVirtualDirectoryError"]);
        }
        finally
        {
            _isButtonLoading = false;
        }
    }

    private void RedirectBack()
    {
        // The tab query value selects the virtual directories tab on the website edit page.
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceWebSites_EditItem, packageId: PackageId,
            queryParams: new QueryParams
            {
                {QueryParam.Websites_ItemId, WebsiteId.ToString()},
                {new QueryParam("tab"), WebsiteTabsUi.VirtualDirectories.ToString()},
            }));
    }
}
