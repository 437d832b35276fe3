/*
 * Drives a package's IP addresses page: the package id comes from the query string, the allocate
 * dialog and the address list are reached through component references, and one named quota is
 * loaded. A version counter plus the captured package id let only the newest load for the current
 * package set the quota fields.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Package;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/web/websites/ip-addresses")]
public partial class IpAddresses
{
    private QuotaValueInfoUi? _stats;
    private bool _statsLoadFailed;
    private bool _isStatsLoading;
    private int? _statsPackageId;
    /// <summary>
    /// Incremented on each package change and on each load; a load whose captured value no longer
    /// matches drops its outcome.
    /// </summary>
    private int _statsVersion;

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Inject] protected IPackageQuotasController QuotaController { get; set; } = default!;
    [Inject] protected IJSRuntime JS { get; set; } = default!;

    private AllocatePackageIpAddressesModalDialog? _allocateIpsModal;
    private PackageIpAddresses? _packageIps;

    protected override void OnParametersSet()
    {
        // Only a changed id resets, so parameter updates for the same package keep the loaded
        // stats.
        if (_statsPackageId != PackageId)
        {
            _statsPackageId = PackageId;
            _stats = null;
            _statsLoadFailed = false;
            _isStatsLoading = false;
            // Invalidates any load still running for the old package.
            _statsVersion++;
        }
    }

    private async Task OpenAllocateDialog()
    {
        if (_allocateIpsModal is not null)
        {
            await _allocateIpsModal.OpenDialog();
        }
    }

    private async Task ReloadData()
    {
        if (_packageIps is not null)
        {
            await _packageIps.ForceReloadData();
        }
    }

    private async Task LoadStats()
    {
        // Captured before the await so the checks below compare with the id that was requested.
        var packageId = PackageId;
        var version = ++_statsVersion;
        _statsLoadFailed = false;
        _isStatsLoading = true;

        try
        {
            var stats = await QuotaController.GetQuotaByName(packageId, "Web.IPAddresses");
            // Example: a load starts at version 3, then the package changes and makes it 4, so
            // this result is dropped.
            if (version == _statsVersion && packageId == PackageId)
            {
                _stats = stats;
            }
        }
        catch (Exception ex)
        {
            if (version == _statsVersion && packageId == PackageId)
            {
                _stats = null;
                _statsLoadFailed = true;
                await ErrorHelper.ToastError(JS, ex);
            }
        }
        finally
        {
            // When superseded, the loading flag is left to the newer load or to the reset.
            if (version == _statsVersion && packageId == PackageId)
            {
                _isStatsLoading = false;
            }
        }
    }
}
