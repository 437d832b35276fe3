using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Helpers;
using JsHelper = TalleRex.Core.WebPortal.Components.Helpers.JsHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.Extensions;

/// <summary>
/// Represents the Extensions component that allows users to manage and configure extensions for a website or virtual directory.
/// </summary>
public partial class Extensions
{
    private bool _isLoading;
    private bool _isWebAspEnabled;
    private bool _isWebPerlEnabled;
    private bool _isWebPythonEnabled;
    private bool _isWebCgiBinEnabled;
    private AspNetBitnessMode _aspNetBitnessMode;

    private DropdownSelectorItem<string>[] _aspNetDropdown = [];
    private DropdownSelectorItem<string>[] _phpDropdown = [];

    /// <summary>
    /// Both labels are localized with a null argument when the field is initialized, not through
    /// Loc.
    /// </summary>
    private readonly DropdownSelectorItem<AspNetBitnessMode>[] _aspNetBitnessItems =
    [
        new(AspNetBitnessMode.Bit64, AspNetBitnessMode.Bit64.Localize(null)),
        new(AspNetBitnessMode.Bit32, AspNetBitnessMode.Bit32.Localize(null))
    ];

    #region Properties

    [Inject] private IJSRuntime Js { get; set; } = default!;
    [Inject] private IStringLocalizer<Extensions> Loc { get; set; } = default!;
    [Inject] private IWebsiteController WebsiteController { get; set; } = default!;
    [Inject] private IPackageQuotasController PackageQuotasController { get; set; } = default!;

    #endregion Properties

    #region Parameters

    /// <summary>
    /// Gets or sets the identifier of the package associated with the website or virtual directory.
    /// </summary>
    /// <remarks>
    /// The PackageId is used to retrieve and manage the associated quotas and extensions for the package.
    /// </remarks>
    [Parameter]
    public int PackageId { get; set; }

    /// <summary>
    /// Gets or sets the unique identifier of the website associated with the component.
    /// This is used to fetch and manage website-specific configurations and extensions.
    /// </summary>
    [Parameter]
    public int WebsiteId { get; set; }

    /// <summary>
    /// Determines whether the component is shown for a virtual directory.
    /// </summary>
    /// <remarks>
    /// When set to true, the warnings about PHP versions required by the package quotas are not shown.
    /// </remarks>
    [Parameter]
    public bool ForVirDir { get; set; }

    /// <summary>
    /// Gets or sets the <see cref="WebVirtualDirectoryUi"/> instance associated with the component.
    /// This object represents the virtual directory being edited or viewed in the UI.
    /// </summary>
    [Parameter]
    public WebVirtualDirectoryUi WebVirtualDirectory { get; set; } = default!;

    /// <summary>
    /// Indicates whether the current component instance represents a virtual directory.
    /// </summary>
    /// <remarks>
    /// When set to true, the CGI-Bin quota is not checked and the CGI-Bin option is not offered.
    /// </remarks>
    [Parameter]
    public bool IsVirtualDirectory { get; set; }

    #endregion Parameters

    #region EventCallbacks

    /// <summary>
    /// Asynchronously performs additional initialization actions after the component has been initialized.
    /// </summary>
    /// <returns>A task representing the asynchronous initialization operation.</returns>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;

            // The quota checks and the dropdown loading run together and write to separate fields.
            // If either one throws, the error is shown as a toast and the form still renders with
            // whatever state was set.
            await Task.WhenAll(
                CheckQuotas(),
                GetDropDowns()
            );
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // The flag is cleared even after a failure, so the form replaces the spinner as long
            // as WebVirtualDirectory is not null.
            _isLoading = false;
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Asynchronously checks the quotas assigned to the current website or virtual directory
    /// based on the provided package ID and virtual directory status.
    /// </summary>
    /// <remarks>
    /// Evaluates various quotas such as ASP.NET, Perl, Python, and CGI-Bin by making
    /// relevant quota checks for the associated package and virtual directory context.
    /// </remarks>
    /// <returns>A task representing the asynchronous operation.</returns>
    private async Task CheckQuotas()
    {
        var aspTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.Asp);
        var perlTask = PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.Perl);
        // Python is checked only when WebVirtualDirectory is known not to be IIS. If it is null or
        // IIS, the option stays hidden without calling the quota service.
        var pythonTask = WebVirtualDirectory?.IsIIS == false
            ? PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.Python)
            : Task.FromResult(false);
        // The CGI-bin quota is never queried for a virtual directory, so its checkbox stays hidden
        // there.
        var cgiBinTask = IsVirtualDirectory == false
            ? PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.CgiBin)
            : Task.FromResult(false);

        // All four checks run together. If any one fails, WhenAll throws, none of the flags are
        // set, and every optional checkbox stays hidden.
        await Task.WhenAll(aspTask, perlTask, pythonTask, cgiBinTask);

        _isWebAspEnabled = await aspTask;
        _isWebPerlEnabled = await perlTask;
        _isWebPythonEnabled = await pythonTask;
        _isWebCgiBinEnabled = await cgiBinTask;
    }

    /// <summary>
    /// Fetches and builds the dropdown items for selecting ASP.NET and PHP versions associated
    /// with the current website or virtual directory.
    /// </summary>
    /// <remarks>
    /// This method handles fetching available versions for ASP.NET and PHP, processes the data
    /// accordingly, initializes the necessary dropdown items, and validates specific requirements
    /// (e.g., quota checks for PHP versions). Callers do not need to manage the state updates
    /// directly as all results are handled internally.
    /// </remarks>
    /// <returns>A task representing the asynchronous operation.</returns>
    private async Task GetDropDowns()
    {
        var isIis = WebVirtualDirectory?.IsIIS ?? false;

        var aspVersions = await WebsiteController.GetAspNetList(
            WebsiteId,
            PackageId,
            isIis
        );

        // A null list fails this check and reaches the else branch, which gives an empty dropdown.
        // Only an empty list, not a null one, produces the single "None" entry with an empty key.
        if (aspVersions?.Count == 0)
        {
            _aspNetDropdown =
            [
                new DropdownSelectorItem<string>(String.Empty, "None", false, null)
            ];
        }
        else
        {
            _aspNetDropdown = (aspVersions ?? [])
                .Select(item => new DropdownSelectorItem<string>(item.Key, item.Value, false, null))
                .ToArray();
        }

        var phpVersions = await WebsiteController.GetWebsitePhpVersions(PackageId, WebsiteId);
        var phpKeyValueList = new List<KeyValuePair<string, string>>();

        // Versions are sorted by their version string, so the order is ordinal, not numeric.
        // "10.0" would come before "8.1".
        foreach (var phpVersion in phpVersions.OrderBy(php => php.Version))
        {
            // The key is "5|" followed by the handler name, and it must keep that form to match
            // PhpInstalled. The shown version becomes the label, with a null version turned into
            // an empty label.
            phpKeyValueList.Add(new KeyValuePair<string, string>(
                $"5|{phpVersion.HandlerName}",
                phpVersion.Version ?? string.Empty
            ));
        }

        // The warning is raised only when the package has PHP versions, a PHP value is assigned,
        // and that value matches none of the "5|handler" keys. The assigned handler is then no
        // longer offered.
        if (phpKeyValueList.Any() &&
            !string.IsNullOrEmpty(WebVirtualDirectory?.PhpInstalled) &&
            phpKeyValueList.All(php => php.Key != WebVirtualDirectory.PhpInstalled))
        {
            var phpInstalled = WebVirtualDirectory.PhpInstalled;
            const string prefix = "php-";
            // IndexOf returns -1 when "php-" is absent, and the whole value is then shown. For
            // "php-8.2" the slice starts at 4, leaving "8.2".
            var prefixIndex = phpInstalled.IndexOf(prefix, StringComparison.Ordinal);
            var version = prefixIndex < 0 ? phpInstalled : phpInstalled[(prefixIndex + prefix.Length)..];
            await JsHelper.ToastWarning(Js, string.Format(Loc["MissedAssignedPHPWarning"], version), null);
        }

        // The warning about PHP versions the package requires is skipped when the component is
        // shown for a virtual directory.
        if (!ForVirDir)
        {
            var phpVersionForWarning = new List<string>();

            // The package quota is queried only when no installed version starts with this major
            // number. Each major version costs one sequential call.
            if (!phpVersions.Any(php => php.Version?.StartsWith("4") ?? false))
            {
                if (await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MustHaveVariousPhp4))
                {
                    // The leading space in each entry gives ", PHP 5.x"-style spacing once the
                    // entries are joined with "," after the localized prefix.
                    phpVersionForWarning.Add(" PHP 4.x");
                }
            }

            if (!phpVersions.Any(php => php.Version?.StartsWith("5") ?? false))
            {
                if (await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MustHaveVariousPhp5))
                {
                    phpVersionForWarning.Add(" PHP 5.x");
                }
            }

            if (!phpVersions.Any(php => php.Version?.StartsWith("7") ?? false))
            {
                if (await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MustHaveVariousPhp7))
                {
                    phpVersionForWarning.Add(" PHP 7.x");
                }
            }

            if (!phpVersions.Any(php => php.Version?.StartsWith("8") ?? false))
            {
                if (await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.MustHaveVariousPhp8))
                {
                    phpVersionForWarning.Add(" PHP 8.x");
                }
            }

            if (phpVersionForWarning.Any())
            {
                await JsHelper.ToastWarning(Js, Loc["MissedPHPWarning"] + string.Join(",", phpVersionForWarning), null);
            }
        }

        // An empty list leaves the PHP dropdown hidden, because the markup renders it only when it
        // has items.
        _phpDropdown = phpKeyValueList
            .Select(item => new DropdownSelectorItem<string>(item.Key, item.Value, false, null))
            .ToArray();

        // Only a value of exactly true selects 32-bit. False, null, or a missing directory default
        // to 64-bit.
        _aspNetBitnessMode = WebVirtualDirectory?.Enable32BitAppOnWin64 == true
            ? AspNetBitnessMode.Bit32
            : AspNetBitnessMode.Bit64;
    }

    /// <summary>
    /// The dropdown binds to the enum rather than to the bool directly, so this keeps
    /// Enable32BitAppOnWin64 in step with the selection. Changes are ignored while there is no
    /// directory.
    /// </summary>
    private void OnAspNetBitnessModeChanged(AspNetBitnessMode value)
    {
        if (WebVirtualDirectory is not null)
        {
            _aspNetBitnessMode = value;
            WebVirtualDirectory.Enable32BitAppOnWin64 = _aspNetBitnessMode == AspNetBitnessMode.Bit32;
        }
    }

    #endregion EventCallbacks

    #region Methods

    /// <summary>
    /// Retrieves the modified <see cref="WebVirtualDirectoryUi"/> object.
    /// </summary>
    /// <returns>The updated <see cref="WebVirtualDirectoryUi"/> instance with any applied changes.</returns>
    public WebVirtualDirectoryUi GetChangedData()
    {
        // The bindings edit the passed-in instance in place, so this returns the same object the
        // component received.
        return WebVirtualDirectory;
    }

    #endregion Methods
}
