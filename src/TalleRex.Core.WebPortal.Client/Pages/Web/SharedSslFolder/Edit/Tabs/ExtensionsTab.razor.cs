/*
 * Loads the settings needed by a shared SSL folder's extensions tab: which script engines the
 * hosting package allows, and the choices for the ASP.NET and PHP dropdowns. OnInitializedAsync
 * runs both loaders at the same time. Each loader writes only its own fields, so they share no
 * state. An error from either one is shown as a toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.SharedSslFolder.Edit.Tabs;

public partial class ExtensionsTab
{
    [Inject] private IPackageQuotasController PackageQuotasController { get; set; } = null!;
    [Inject] private IWebsiteController WebsiteController { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;

    [Parameter, EditorRequired] public int ItemId { get; set; }
    [Parameter, EditorRequired] public int PackageId { get; set; }
    [Parameter, EditorRequired] public SharedSslFolderUi Model { get; set; } = null!;

    private DropdownSelectorItem<string>[] _aspNetItems = [];
    private DropdownSelectorItem<string>[] _phpItems = [];

    /// <summary>
    /// These flags start false and stay false if any quota query fails, because they are only
    /// assigned after every query has completed.
    /// </summary>
    private bool _isWebAspEnabled = false;
    private bool _isWebPerlEnabled = false;
    private bool _isWebPythonEnabled = false;
    private bool _isWebCgiBinEnabled = false;

    private bool _isLoading = true;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            await Task.WhenAll(
            [
                CheckControlsVisibilityAsync(),
                InitDropdownItemsAsync()
            ]);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Running this in finally ends the loading state even after an error toast.
            _isLoading = false;
        }
    }

    private async Task CheckControlsVisibilityAsync()
    {
        var aspTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebAspNetInstalled);
        var perlTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebPerlInstalled);
        var cgiBinTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebCgiBinInstalled);
        // When the model is IIS, Python is reported as unavailable without calling the server.
        var pythonTask = Model.IsIIS
            ? Task.FromResult(false)
            : PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.WebPythonInstalled);

        // Waiting on all four tasks first lets the queries run in parallel, so the awaits below
        // only read finished results. If any query throws, WhenAll rethrows and none of the flags
        // are set.
        await Task.WhenAll([aspTask, perlTask, cgiBinTask, pythonTask]);

        _isWebAspEnabled = await aspTask;
        _isWebPerlEnabled = await perlTask;
        _isWebCgiBinEnabled = await cgiBinTask;
        _isWebPythonEnabled = await pythonTask;
    }

    private async Task InitDropdownItemsAsync()
    {
        var aspNetList = await WebsiteController.GetAspNetList(null, PackageId, Model.IsIIS);
        // A null or empty list becomes a single localized "None" item with an empty key, so the
        // dropdown always has one option.
        if (aspNetList is null || aspNetList.Count == 0)
        {
            _aspNetItems =
            [
                new DropdownSelectorItem<string>(string.Empty, LocalizationHelper.Localize(this, "None"))
            ];
        }
        else
        {
            _aspNetItems = aspNetList
                .Select(item => new DropdownSelectorItem<string>(item.Key, item.Value))
                .ToArray();
        }

        var phpVersions = await WebsiteController.GetWebsitePhpVersions(PackageId, 0);
        // Each item's value is the handler name with a fixed "5|" prefix, and a missing Version is
        // shown as empty text. An empty result leaves the dropdown with no options.
        _phpItems = phpVersions
            .Select(php => new DropdownSelectorItem<string>("5|" + php.HandlerName, php.Version ?? string.Empty))
            .ToArray();
    }
}
