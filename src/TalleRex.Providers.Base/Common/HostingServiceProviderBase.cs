namespace TalleRex.Providers.Base.Common;

/// <summary>
/// Base of every provider that Core.Server runs: it holds the service settings and the common
/// item operations, which a provider overrides for the items it keeps.
/// </summary>
public abstract class HostingServiceProviderBase
{
    private ServiceProviderSettings providerSettings = new();

    public ServiceProviderSettings ProviderSettings => providerSettings;

    public void SetSettings(string[] settings)
    {
        providerSettings = new ServiceProviderSettings(settings);
    }

    /// <summary>
    /// Installs what the provider needs on this server; returns the error messages, none on success.
    /// </summary>
    public virtual string[] Install()
    {
        return Array.Empty<string>();
    }

    public virtual SettingPair[] GetProviderDefaultSettings()
    {
        return Array.Empty<SettingPair>();
    }

    public virtual void Uninstall()
    {
    }

    public abstract bool IsInstalled();

    public virtual string NotInstalledErrorMessage()
    {
        return $"{GetType().Name} is not installed on this server.";
    }

    public virtual void ChangeServiceItemsState(ServiceProviderItem[] items, bool enabled)
    {
    }

    public virtual void DeleteServiceItems(ServiceProviderItem[] items)
    {
    }

    public virtual ServiceProviderItemDiskSpace[] GetServiceItemsDiskSpace(ServiceProviderItem[] items)
    {
        return Array.Empty<ServiceProviderItemDiskSpace>();
    }

    public virtual ServiceProviderItemBandwidth[] GetServiceItemsBandwidth(ServiceProviderItem[] items, DateTime since)
    {
        return Array.Empty<ServiceProviderItemBandwidth>();
    }
}
