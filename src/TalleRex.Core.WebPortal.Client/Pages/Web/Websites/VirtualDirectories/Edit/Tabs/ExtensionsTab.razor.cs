/*
 * Loads, once at initialization, which script extensions the package allows and the ASP.NET and
 * PHP choices offered in dropdowns for a virtual directory. The quota checks run first and the
 * dropdown lists second. An exception in either step is shown as a toast, and any list the failing
 * step did not reach stays null. The loading flag is raised before the work and cleared
 * afterwards.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.VirtualDirectories.Edit.Tabs;

public partial class ExtensionsTab : ComponentBase
{
    private DropdownItem<string>[]? _aspNetDropdownItems;
    private DropdownItem<string>[]? _phpDropdownItems;

    private bool _isWebAspEnabled;
    private bool _isWebPerlEnabled;
    private bool _isWebPythonEnabled;
    private bool _isWebCgiBinEnabled;

    private bool _isLoading;

    [Inject]
    private IStringLocalizer<ExtensionsTab> Loc { get; set; } = null!;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private IPackageQuotasController PackageQuotasController { get; set; } = null!;

    [Inject]
    private IWebsiteController WebsiteController { get; set; } = null!;

    [Parameter]
    [EditorRequired]
    public int WebsiteId { get; set; }

    [Parameter]
    [EditorRequired]
    public int PackageId { get; set; }

    [Parameter]
    [EditorRequired]
    public WebVirtualDirectoryUi Model { get; set; } = null!;

    /// <summary>
    /// Rerenders only when the value actually changes, so setting the same value again does
    /// nothing.
    /// </summary>
    private bool IsLoading
    {
        get => _isLoading;
        set
        {
            if (_isLoading == value) return;

            _isLoading = value;
            StateHasChanged();
        }
    }


    protected override async Task OnInitializedAsync()
    {
        try
        {
            IsLoading = true;

            await CheckControlsVisibilityAsync();
            await InitDropDownItemsAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Cleared in finally so a failed load never leaves the tab stuck in the loading state.
            IsLoading = false;
        }
    }


    private async Task CheckControlsVisibilityAsync()
    {
        // Each quota is awaited in turn, so the requests run one after another.
        _isWebAspEnabled = await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebAsp);
        _isWebPerlEnabled = await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebPerl);
        _isWebCgiBinEnabled = await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebCgiBin);

        // On IIS, Python stays off and its quota is never requested.
        _isWebPythonEnabled = !Model.IsIIS
            ? await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebPython)
            : false;
    }

    private async Task InitDropDownItemsAsync()
    {
        var webAspNetInstallList = await WebsiteController.GetAspNetList(WebsiteId, PackageId, Model.IsIIS);
        // An empty list yields a single "None" item with an empty value, so the dropdown always
        // has something to show.
        _aspNetDropdownItems = webAspNetInstallList?.Count == 0
            ? new[] { new DropdownItem<string>(string.Empty, "None") }
            : webAspNetInstallList.ToDropDownItems();

        PhpVersionUi[] phpVersions = await WebsiteController.GetWebsitePhpVersions(PackageId, WebsiteId);
        // Each key joins "5|" with the handler name, and the shown text is the version. For
        // example, handler "H" with version "8.1" gives key "5|H" shown as "8.1". A missing
        // version shows as empty text.
        _phpDropdownItems = phpVersions.Select(i =>
                new KeyValuePair<string, string>(
                    $"5|{i.HandlerName}", i.Version ?? string.Empty
                ))
            .ToDropDownItems();
    }
}
