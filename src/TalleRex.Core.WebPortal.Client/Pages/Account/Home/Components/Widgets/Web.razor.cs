/*
 * Loads four package quotas (web sites, FTP accounts, OS disk space and web IP addresses) for a
 * dashboard widget and builds localized used-of-allocated text for them. OnInitializedAsync calls
 * LoadQuotas, which resolves each quota through ResolveQuotaAsync. That method prefers the
 * cascaded package context's quota list and otherwise asks the quota controller. Failures are
 * shown as toast errors.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using System;
using Quota = TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public partial class Web : WidgetBase
{
    /// <summary>
    /// Set in the finally block so the widget leaves its loading state even when quota loading
    /// throws.
    /// </summary>
    private bool _isContentLoaded;

    private QuotaValueInfoUi _webSitesQuota;
    private QuotaValueInfoUi _ftpAccountsQuota;
    private QuotaValueInfoUi _osDiskSpaceQuota;
    private QuotaValueInfoUi _IPAddressesQuota;

    [Inject]
    protected IPackageQuotasController PackageQuotasController { get; set; }

    [CascadingParameter]
    protected PackageContextUi PackageContext { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            await LoadQuotas();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isContentLoaded = true;
        }

        await base.OnInitializedAsync();
    }

    private async Task LoadQuotas()
    {
        try
        {
            // Without a package id no quota is requested and all four fields stay null.
            if (PackageId.HasValue)
            {
                _webSitesQuota = await ResolveQuotaAsync(Quota.Web_Sites);
                _ftpAccountsQuota = await ResolveQuotaAsync(Quota.FtpAccounts);
                _osDiskSpaceQuota = await ResolveQuotaAsync(Quota.OSDiskSpace);
                _IPAddressesQuota = await ResolveQuotaAsync(Quota.Web_IPAddresses);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
            throw;
        }
    }

    private async Task<QuotaValueInfoUi> ResolveQuotaAsync(Quota quotaUi)
    {
        var quotas = PackageContext?.QuotasArray;
        // If the context holds any quotas, a quota missing from that list becomes an empty
        // QuotaValueInfoUi with no server call. Only a null or empty list falls back to the
        // controller.
        if (quotas is { Count: > 0 })
        {
            return PackageContext.QuotasArray.FirstOrDefault(q => q.Quota == quotaUi) ?? new QuotaValueInfoUi();
        }

        // PackageId is non-null here because LoadQuotas calls this only after checking HasValue.
        return await PackageQuotasController.GetQuota(PackageId!.Value, quotaUi);
    }

    /// <summary>
    /// An allocated value of -1 means unlimited. For example, 3 and -1 give "3 Of Unlimited Used",
    /// using the localized words.
    /// </summary>
    private string GetUsedValue(int usedValue, int allocatedValue) =>
        $"{usedValue} {LocalizationHelper.Localize<Web>(this, "Of")} " +
        $"{(allocatedValue == -1 ? LocalizationHelper.Localize<Web>(this, "Unlimited") : allocatedValue)} " +
        $"{LocalizationHelper.Localize<Web>(this, "Used")}";

    /// <summary>
    /// Positive values use N0 grouping in the current culture, so 12345 becomes "12,345" under
    /// en-US. The allocated amount gets the localized MB unit unless it is -1.
    /// </summary>
    private string GetUsedDiskSpaceValue(int usedValue, int allocatedValue) =>
        $"{(usedValue > 0 ? usedValue.ToString("N0", CultureInfo.CurrentCulture) : usedValue)} " +
        $"{LocalizationHelper.Localize<Web>(this, "Of")} " +
        $"{(allocatedValue == -1 ? LocalizationHelper.Localize<Web>(this, "Unlimited") : 
        $"{allocatedValue.ToString("N0", CultureInfo.CurrentCulture)} {LocalizationHelper.Localize<Web>(this, "MB")}")} " +
        $"{LocalizationHelper.Localize<Web>(this, "Used")}";
}
