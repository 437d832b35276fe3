/*
 * Blazor page for deleting a hosting space whose package and user ids come from the query string.
 * Three loaders read the space's items, nested package names and organizations; each shows an
 * error toast and returns an empty array on failure. The organization loader also fills a
 * selection map with every organization id set to false. DeleteSpaceAction sends the ids marked
 * true, together with the directory flag, to DeletePackage, then resets the menu to the user and
 * navigates to the home page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.Tools;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/space-statistics/delete")]
public partial class DeleteSpace : ComponentBase
{
    private bool _confirmDelete;
    /// <summary>
    /// Passed unchanged as the last argument of DeletePackage.
    /// </summary>
    private bool _deleteSpaceDirectory;
    /// <summary>
    /// Set only while DeleteSpaceAction runs; the finally block clears it on both success and
    /// failure.
    /// </summary>
    private bool _isDeleteButtonLoading;
    /// <summary>
    /// If the query string has no packageId, this stays 0 and every controller call receives 0.
    /// </summary>
    [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter] [SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }
    [Inject] private IJSRuntime JsRuntime { get; set; } = default!;
    [Inject] private IPackageController PackageController { get; set; } = default!;
    [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; } = default!;
    [Inject] private MenuSingleton MenuSingleton { get; set; } = default!;
    [Inject] private CommonJS CommonJs { get; set; } = default!;
    [Inject] public NavigationManager NavigationManager { get; set; } = default!;

    private async Task<PackageItemUi[]> GetPackageItems()
    {
        try
        {
            // The result is copied into an array so that callers get a fixed snapshot.
            var ret = await PackageController.GetPackageItems(PackageId);
            return ret.ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e, "Service item could not be created/updated");
            return Array.Empty<PackageItemUi>();
        }
    }
    private async Task<string[]> GetPackagePackages()
    {
        try
        {
            var ret = await PackageController.GetPackagePackagesNames(PackageId);
            return ret.ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e, "Error reading hosting space information");
            return Array.Empty<string>();
        }
    }
    /// <summary>
    /// Maps organization id to whether it is selected for deletion; only GetPackageOrganizations
    /// adds entries, and each starts as false.
    /// </summary>
    private readonly Dictionary<int, bool> _organizations = new();
    private async Task<OrganizationO365ShortInfoUi[]> GetPackageOrganizations()
    {
        try
        {
            var ret = await OrganizationSharedController.GetPackageO365Organizations(PackageId);
            // Add throws on an id already in the map, for example if this loader runs twice; the
            // catch block then shows a toast and returns an empty array.
            ret.ForEach(x => _organizations.Add(x.OrganizationId, false));
            return ret.ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e, "Error reading hosting space information");
            return Array.Empty<OrganizationO365ShortInfoUi>();
        }
    }
    private async Task DeleteSpaceAction()
    {
        try
        {
            _isDeleteButtonLoading = true;
            // For the map {5: true, 7: false}, only [5] is sent.
            var organizationsToDelete = _organizations.Where(x => x.Value).Select(x => x.Key).ToList();
            
            await PackageController.DeletePackage(PackageId,  organizationsToDelete, _deleteSpaceDirectory);
            
            await JsHelper.ToastSuccess(JsRuntime);
            
            var menuDefaults = new MenuDefaults
            {
                UserId = UserId
            };
            // The menu context is reset to the user id alone before leaving the page.
            MenuSingleton.SetCurrent(menuDefaults);
            
            // Navigation runs only after the delete and the toast succeed; an exception skips it,
            // so the page stays open.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Home_Index, UserId));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JsRuntime, e);
        }
        finally
        {
            _isDeleteButtonLoading = false;
        }
    }
}
