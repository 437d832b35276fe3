using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.VirtualDirectories.Edit.Tabs;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.VirtualDirectories.Edit;

/// <summary>
/// Page for editing an existing web virtual directory (edit-vdir page).
/// It loads required data, prepares UI state and provides operations for save/update and delete.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/web/websites/edit-vdir")]
public partial class Index : ComponentBase
{
    /// <summary>
    /// Reference to the Custom Errors tab component to retrieve user-entered error codes.
    /// </summary>
    private CustomErrorsTab? _customErrorsTabRef;

    /// <summary>
    /// Reference to the Custom Headers tab component to retrieve user-entered HTTP headers.
    /// </summary>
    private CustomHeadersTab? _customHeadersTabRef;

    /// <summary>
    /// Reference to the MIME Types tab component to retrieve user-entered MIME maps.
    /// </summary>
    private MimeTypesTab? _mimeTypesTabRef;

    /// <summary>
    /// Visibility flag for the Custom Errors tab based on package quota.
    /// </summary>
    private bool _isCustomErrorsTabVisible;

    /// <summary>
    /// Visibility flag for the Custom Headers tab based on package quota.
    /// </summary>
    private bool _isCustomHeadersTabVisible;

    /// <summary>
    /// Visibility flag for the MIME Types tab based on package quota.
    /// </summary>
    private bool _isMimeTypesTabVisible;

    /// <summary>
    /// Indicates whether the page is currently loading required data (initial load).
    /// </summary>
    private bool _isLoading;

    /// <summary>
    /// Indicates whether the save/update operation is currently running.
    /// </summary>
    private bool _isUpdating;

    /// <summary>
    /// Indicates whether the delete operation is currently running.
    /// </summary>
    private bool _isDeleting;

    /// <summary>
    /// Module for localizing text resources and UI labels.
    /// </summary>
    [Inject] private IStringLocalizer<Index> Loc { get; set; } = null!;

    /// <summary>
    /// JavaScript interop for calling browser functions and displaying UI elements (toast, confirm).
    /// </summary>
    [Inject] private IJSRuntime JS { get; set; } = null!;

    /// <summary>
    /// Navigation manager for programmatic page navigation.
    /// </summary>
    [Inject] private NavigationManager Nav { get; set; } = null!;

    /// <summary>
    /// Application menu service with default navigation context (package id, user id).
    /// </summary>
    [Inject] private MenuSingleton Menu { get; set; } = null!;

    /// <summary>
    /// Icon resolver service for consistent icon classes.
    /// </summary>
    [Inject] private IconsService Icon { get; set; } = null!;

    /// <summary>
    /// Controller for retrieving package quotas and checking whether a specific quota is assigned.
    /// </summary>
    [Inject] private IPackageQuotasController PackageQuotasController { get; set; } = null!;

    /// <summary>
    /// Website controller for reading and updating virtual directory properties.
    /// </summary>
    [Inject] private IWebsiteController WebsiteController { get; set; } = null!;

    /// <summary>
    /// Package id from the URL query (e.g. /edit-vdir?...&packageId=123).
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    /// <summary>
    /// User id from the URL query (e.g. /edit-vdir?...&userId=123).
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    /// <summary>
    /// Website id from the URL query (e.g. /edit-vdir?...&id=123).
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int WebsiteId { get; set; }

    /// <summary>
    /// Virtual directory path from the URL query (e.g. /edit-vdir?...&virDir=/app).
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "virDir")]
    public string? VirDir { get; set; }

    /// <summary>
    /// Initialization logic: loads defaults, loads virtual directory data, and checks which tabs should be visible.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;

        // Defaults must be resolved before the tab check, because CheckTabsVisibilityAsync reads
        // PackageId and returns early while it is still null.
        await InitDefaultsAsync();
        await FetchVirtualDirectoryAsync();
        await CheckTabsVisibilityAsync();

        IsLoading = false;
    }

    /// <summary>
    /// Ensures required context values (package/user) are initialized from the menu.
    /// </summary>
    private async Task InitDefaultsAsync()
    {
        MenuDefaults defaults = await Menu.Defaults.Value;
        // ??= keeps ids supplied in the query string, so the menu values only fill the ones that
        // are missing.
        PackageId ??= defaults.PackageId;
        UserId ??= defaults.UserId;
    }

    /// <summary>
    /// Fetches the web virtual directory details by website id and virtual directory path.
    /// </summary>
    private async Task FetchVirtualDirectoryAsync()
    {
        // Without a directory path nothing is loaded and the form keeps the empty default
        // instance.
        if (string.IsNullOrEmpty(VirDir))
        {
            return;
        }

        WebVirtualDirectoryUi? result = await WebsiteController.GetVirtualDirectory(WebsiteId, VirDir);
        // When the lookup returns null, the page keeps the empty model instead of showing an
        // error.
        if (result == null)
        {
            return;
        }

        // The loaded instance replaces the empty placeholder, so every tab receives the new object
        // on the next render. StateHasChanged pushes that object into the form before the quota
        // checks finish.
        _model = result;
        StateHasChanged();
    }

    /// <summary>
    /// Determines which tabs should be visible based on quotas that are assigned to the current package.
    /// Home and Extensions tabs remain visible regardless of quotas.
    /// </summary>
    private async Task CheckTabsVisibilityAsync()
    {
        // With no package id from the query or the menu, all quota-based tabs stay hidden (their
        // flags keep false).
        if (PackageId == null)
        {
            return;
        }

        int packageId = PackageId.Value;

        // The three quota checks run one after another, and each flag only controls whether a tab
        // header and panel are rendered.
        _isCustomErrorsTabVisible =
            await PackageQuotasController.PackageHasQuota(packageId, QuotaUi.CustomErrors);

        _isCustomHeadersTabVisible =
            await PackageQuotasController.PackageHasQuota(packageId, QuotaUi.CustomHeaders);

        _isMimeTypesTabVisible =
            await PackageQuotasController.PackageHasQuota(packageId, QuotaUi.MimeTypes);
    }

    /// <summary>
    /// The page local state enum to select the active tab in the view.
    /// </summary>
    private enum Tabs
    {
        /// <summary>
        /// These values are the keys that pair each Tab header with its TabPanel in the view. Home
        /// is the tab that is active first.
        /// </summary>
        Home,
        Extensions,
        CustomErrors,
        CustomHeaders,
        MimeTypes
    }

    /// <summary>
    /// Loading state property bound to the UI and updating the view when changed.
    /// </summary>
    private bool IsLoading
    {
        get => _isLoading;
        set
        {
            // The guard avoids a redundant render when the value does not change.
            if (_isLoading == value)
            {
                return;
            }

            _isLoading = value;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Updating state property used to display the save (update) spinner and disable actions; updates the view when changed.
    /// </summary>
    private bool IsUpdating
    {
        get => _isUpdating;
        set
        {
            if (_isUpdating == value)
            {
                return;
            }

            _isUpdating = value;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Deleting state property used to display the delete spinner and disable actions; updates the view when changed.
    /// </summary>
    private bool IsDeleting
    {
        get => _isDeleting;
        set
        {
            if (_isDeleting == value)
            {
                return;
            }

            _isDeleting = value;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Loaded virtual directory UI data bound to the form. Starts as an empty instance before loading.
    /// </summary>
    private WebVirtualDirectoryUi _model = new();

    /// <summary>
    /// Collects non-empty HTTP headers, error codes and MIME maps from the tabs (where available) and invokes the update operation.
    /// A tab that is not shown leaves its value null.
    /// </summary>
    private async Task SaveAsync()
    {
        try
        {
            IsUpdating = true;

            // A tab that is not visible is never rendered, so its @ref stays null and the ?.
            // leaves the matching model property null. A visible tab with no entries returns
            // whatever its own filter yields, which can differ from null.
            _model.HttpHeaders = _customHeadersTabRef?.GetNonEmptyHttpHeaders();
            _model.HttpErrors = _customErrorsTabRef?.GetNonEmptyHttpErrorCodes();
            _model.MimeMaps = _mimeTypesTabRef?.GetNonEmptyMimeMaps();

            // The whole _model is sent, including the values the Home and Extensions tabs edited
            // through their shared Model reference.
            await WebsiteController.UpdateVirtualDirectory(WebsiteId, _model);
            await JsHelper.ToastSuccess(JS);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // The flag is reset even when the update throws, so the save button does not stay in
            // its loading state.
            IsUpdating = false;
        }
    }

    /// <summary>
    /// Confirms deletion of the virtual directory and invokes the delete operation.
    /// On success, redirects back to the website page.
    /// </summary>
    private async Task DeleteAsync()
    {
        try
        {
            // Without a path there is nothing to delete, so no confirmation dialog is shown.
            if (string.IsNullOrEmpty(VirDir))
            {
                return;
            }

            bool confirmed = await JsHelper.ConfirmYesNo(
                JS,
                Loc["DeleteVirDirConfirm"]);

            if (!confirmed)
            {
                return;
            }

            // The delete spinner starts only after the user confirms, so it is not shown while the
            // dialog is open.
            IsDeleting = true;

            await WebsiteController.DeleteVirtualDirectory(WebsiteId, VirDir);
            await JsHelper.ToastSuccess(JS);
            // Navigation happens only after a successful delete. On failure the error is shown as
            // a toast and the user stays on the page.
            RedirectToVirDirectoriesPage();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // This also runs after the early returns, where the flag is already false and the
            // setter's equality guard skips the extra render.
            IsDeleting = false;
        }
    }

    /// <summary>
    /// Redirects the user to the website edit page using consistent navigation context (package/user/website id).
    /// </summary>
    private void RedirectToVirDirectoriesPage()
    {
        // The website page is addressed by its item id, so only WebsiteId goes into the extra
        // query parameters. Package and user ids are passed separately.
        QueryParams queryParams = new()
        {
            { QueryParam.Websites_ItemId, WebsiteId.ToString() }
        };

        string redirectUrl = UrlInfo.BuildUrl(
            Control.SpaceWebSites_EditItem,
            packageId: PackageId,
            userId: UserId,
            queryParams: queryParams);

        Nav.NavigateTo(redirectUrl);
    }
}
