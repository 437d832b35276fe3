/*
 * Shows a page for editing or deleting one shared SSL folder, chosen by the id query value. On
 * init it fills any missing package and user ids from the menu defaults. It then loads the folder
 * and the package's quota checks in parallel, and the quota results decide which tabs appear. Save
 * first pulls edits from each tab component it holds a reference to into the model, then sends one
 * update; delete asks for confirmation first. Both go back to the package's shared SSL list on
 * success and show an error toast on failure.
 */
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Client.Pages.Web.SharedSslFolder.Edit.Tabs;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Base.Access;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.SharedSslFolder.Edit;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/web/shared-ssl-folders/edit")]
public partial class Index : ComponentBase
{
    [Inject]
    private ISharedSslFolderController SharedSslFolderController { get; set; } = default!;
    [Inject]
    private IPackageQuotasController PackageQuotasController { get; set; } = default!;
    [Inject]
    private NavigationManager Nav { get; set; } = default!;
    [Inject]
    private MenuSingleton Menu { get; set; } = default!;
    [Inject]
    private Microsoft.JSInterop.IJSRuntime JS { get; set; } = default!;
    [Inject]
    private IconsService Icons { get; set; } = default!;

    /// <summary>
    /// A null query value here is replaced during LoadAsync by the menu default.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int ItemId { get; set; }

    private TalleRex.Core.WebPortal.Dto.Web.SharedSslFolderUi? _model;
    private enum EditTab
    {
        Home,
        Extensions,
        CustomErrors,
        CustomHeaders,
        MimeTypes
    }

    /// <summary>
    /// Holds the two tabs every package gets until LoadAsync replaces the array with the
    /// quota-based list.
    /// </summary>
    private EditTab[] _tabs = new[] { EditTab.Home, EditTab.Extensions };
    private EditTab _selectedTab = EditTab.Home;

    /// <summary>
    /// SaveAsync reads from each reference only when it is non-null, so a tab without a reference
    /// leaves the matching model data unchanged.
    /// </summary>
    private HomeTab? _homeTabRef;
    private CustomErrorsTab? _customErrorsTabRef;
    private CustomHeadersTab? _customHeadersTabRef;
    private MimeTypesTab? _mimeTypesTabRef;

    private bool _loadFailed;
    private bool _isLoading = true;
    private bool _isUpdating;
    private bool _isDeleting;

    /// <summary>
    /// Rebuilt from _tabs on every read, so the mobile dropdown always matches the current tab
    /// list.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<EditTab>> MobileTabs =>
        _tabs.Select(tab => new DropdownSelectorItem<EditTab>(tab, TabTitle(tab), false, null)).ToArray();

    protected override Task OnInitializedAsync() =>
        LoadAsync();

    private async Task LoadAsync()
    {
        _isLoading = true;
        _loadFailed = false;
        // Renders the loading state before the first await.
        StateHasChanged();

        try
        {
            var menuDefaults = await Menu.Defaults.Value;
            // The ??= keeps any value that came from the query, and only null ids take the menu
            // default.
            PackageId ??= menuDefaults.PackageId;
            UserId ??= menuDefaults.UserId;

            var modelTask = SharedSslFolderController.GetSharedSslFolder(ItemId);
            // If both the query and the menu defaults give a null package id, .Value throws inside
            // the try, and the page ends up in the failed state.
            var tabsTask = GetTabsAsync(PackageId!.Value);

            // Both requests run at once. If either throws, WhenAll rethrows and the catch sets
            // _loadFailed, leaving _model and _tabs unassigned.
            await Task.WhenAll(modelTask, tabsTask);

            _model = await modelTask;
            _tabs = await tabsTask;
        }
        catch (Exception)
        {
            _loadFailed = true;
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task<EditTab[]> GetTabsAsync(int packageId)
    {
        var errorsTask = PackageQuotasController.PackageHasQuota(packageId, QuotaUi.Quota_Web_CustomErrors);
        var headersTask = PackageQuotasController.PackageHasQuota(packageId, QuotaUi.Quota_Web_HttpHeader);
        var mimeTask = PackageQuotasController.PackageHasQuota(packageId, QuotaUi.Quota_Web_MimeType);

        await Task.WhenAll(errorsTask, headersTask, mimeTask);

        // Home and Extensions are always present and the others are appended in a fixed order; for
        // example, header and MIME quotas without the error quota give Home, Extensions,
        // CustomHeaders, MimeTypes.
        var tabs = new List<EditTab> { EditTab.Home, EditTab.Extensions };

        // The three tasks are already complete, so each await only reads its result.
        if (await errorsTask)
        {
            tabs.Add(EditTab.CustomErrors);
        }
        if (await headersTask)
        {
            tabs.Add(EditTab.CustomHeaders);
        }
        if (await mimeTask)
        {
            tabs.Add(EditTab.MimeTypes);
        }

        return tabs.ToArray();
    }

    private string TabTitle(EditTab tab) =>
        tab switch
        {
            EditTab.Extensions => LocalizationHelper.Localize(this, "ExtensionsTab"),
            EditTab.CustomErrors => LocalizationHelper.Localize(this, "CustomErrorsTab"),
            EditTab.CustomHeaders => LocalizationHelper.Localize(this, "CustomHeadersTab"),
            EditTab.MimeTypes => LocalizationHelper.Localize(this, "MimeTypesTab"),
            _ => LocalizationHelper.Localize(this, "HomeTab"),
        };

    private void OnMobileTabSelected(EditTab tab) =>
        _selectedTab = tab;

    private async Task SaveAsync()
    {
        // Skips the save when loading failed and blocks a second save while one is still in
        // progress.
        if (_model is null || _isUpdating)
        {
            return;
        }

        _isUpdating = true;
        try
        {
            // Home tab edits are applied first; the header, error and MIME collections are then
            // replaced wholesale from their tabs.
            _homeTabRef?.ApplyChanges();

            if (_customHeadersTabRef is not null)
            {
                _model.HttpHeaders = _customHeadersTabRef.GetNonEmptyHttpHeaders();
            }
            if (_customErrorsTabRef is not null)
            {
                _model.HttpErrors = _customErrorsTabRef.GetChangedData().HttpErrors;
            }
            if (_mimeTypesTabRef is not null)
            {
                _model.MimeMaps = _mimeTypesTabRef.GetNonEmptyMimeMaps();
            }

            await SharedSslFolderController.UpdateSharedSslFolder(_model);

            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "Success_Updated"));
            // Redirects only after the update succeeds; on an exception the page stays open with
            // its edits kept.
            RedirectBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Cleared in finally so the user can retry after a failure.
            _isUpdating = false;
        }
    }

    private async Task DeleteAsync()
    {
        if (_isDeleting)
        {
            return;
        }

        // Uses the loaded name in the prompt, or an empty string if the model never loaded.
        var confirmed = await JsHelper.ConfirmYesNo(JS, LocalizationHelper.LocalizeFormat(this, "DeleteVirDirConfirm", _model?.Name ?? string.Empty), "brilalin-trash", true);
        if (!confirmed)
        {
            return;
        }

        _isDeleting = true;
        try
        {
            // Deletes by ItemId, not by the model, so delete still works after a failed load.
            await SharedSslFolderController.DeleteSharedSslFolder(ItemId);

            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "Success_Deleted"));
            RedirectBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isDeleting = false;
        }
    }

    private void RedirectBack() =>
        NavigationManagerHelper.RedirectTo(Nav, UrlInfo.BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceSharedSSL_Index, packageId: PackageId));
}
