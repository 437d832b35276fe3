/*
 * Exposes provider lifecycle and service-item operations as authorized POST actions. Each call
 * resolves its provider lazily through ApiControllerBase.GetProvider from the request's "Settings"
 * header. Incoming service items pass through UnwrapServiceProviderItems, which shortens their
 * type names before converting them. AllInstalled, UpgradeServer, GetInstallationLog and
 * GetServerFreeSpacePercents do not touch the provider.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.Common;
using TalleRex.Core.Server.Helpers;
using TalleRex.Providers.Base.Core;
using TalleRex.Base.Log;
using TalleRex.Base.Upgrade;
using TalleRex.Base.Utilities;

namespace TalleRex.Core.Server.Controllers;

[Authorize]
[Route("[controller]/[action]")]
public class ServiceProviderController : ApiControllerBase
{
    private HostingServiceProviderBase _provider;

    public ServiceProviderController(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }

    /// <summary>
    /// The first action that reads this property triggers header parsing and provider resolution.
    /// Resolution errors surface from that action as exceptions.
    /// </summary>
    private HostingServiceProviderBase Provider
    {
        get
        {
            return _provider ??= GetProvider<HostingServiceProviderBase>();
        }
    }

    [HttpPost]
    public string[] Install()
    {
        return Provider.Install();
    }

    [HttpPost]
    public SettingPair[] GetProviderDefaultSettings()
    {
        return Provider.GetProviderDefaultSettings();
    }

    [HttpPost]
    public void Uninstall()
    {
        Provider.Uninstall();
    }

    [HttpPost]
    public bool IsInstalled()
    {
        return Provider.IsInstalled();
    }

    [HttpPost]
    public void ChangeServiceItemsState(SoapServiceProviderItem[] items, bool enabled)
    {
        Provider.ChangeServiceItemsState(UnwrapServiceProviderItems(items), enabled);
    }

    /// <summary>
    /// A null input gives a null output. The input items are modified in place, because each
    /// TypeName is cut down to its first two ", "-separated parts before conversion.
    /// </summary>
    private ServiceProviderItem[] UnwrapServiceProviderItems(SoapServiceProviderItem[] soapItems)
    {
        if (soapItems == null)
            return null;

        ServiceProviderItem[] items = new ServiceProviderItem[soapItems.Length];
        for (int i = 0; i < items.Length; i++)
        {
            // The split uses ", " exactly, so commas without a following space are not split. For
            // example, "Ns.Item, Ns.Asm, Version=..., Culture=neutral" becomes "Ns.Item, Ns.Asm",
            // while a name with one part stays as it is.
            string[] typeParts = soapItems[i].TypeName.Split(new[] { ", " }, StringSplitOptions.None);
            if (typeParts.Length >= 2)
                soapItems[i].TypeName = typeParts[0] + ", " + typeParts[1];

            items[i] = SoapServiceProviderItem.Unwrap(soapItems[i]);
        };
        return items;
    }

    [HttpPost]
    public void DeleteServiceItems(SoapServiceProviderItem[] items)
    {
        Provider.DeleteServiceItems(UnwrapServiceProviderItems(items));
    }

    [HttpPost]
    public ServiceProviderItemDiskSpace[] GetServiceItemsDiskSpace(SoapServiceProviderItem[] items)
    {
        return Provider.GetServiceItemsDiskSpace(UnwrapServiceProviderItems(items));
    }

    [HttpPost]
    public ServiceProviderItemBandwidth[] GetServiceItemsBandwidth(SoapServiceProviderItem[] items, DateTime since)
    {
        return Provider.GetServiceItemsBandwidth(UnwrapServiceProviderItems(items), since);
    }

    /// <summary>
    /// This lists every provider found on disk and ignores the Settings header.
    /// </summary>
    [HttpPost]
    public InstalledProvider[] AllInstalled()
    {
        return AutoDiscoveryHelper.AllInstalled();
    }

    [HttpPost]
    public async Task UpgradeServer()
    {
        // The task returned by UpgradeServerAsync is discarded. The action therefore finishes once
        // the upgrade has been started, not when it completes.
        await Task.Run(() =>
        {
            _ = UpgradeHelper.UpgradeServerAsync(new ProxySettings());
        });
    }

    [HttpPost]
    public async Task<InstallerLogEntry> GetInstallationLog()
    {
        // Task.FromResult only wraps a synchronous call, so the log is read on the request thread
        // before the await.
        var result = await Task.FromResult(TalleRex.Base.Log.InstallerLogs.GetInstallerLogs());
        return result;
    }

    [HttpPost]
    public async Task<double> GetServerFreeSpacePercents()
    {
        var result = await Task.FromResult(FileUtils.GetCurrentDiskFreeSpacePercents());
        return result;
    }
}
