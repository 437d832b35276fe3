namespace TalleRex.Providers.Base.Common
{
    /// <summary>
    /// Base class of every provider that Core.Server runs. The server builds a provider, hands it the
    /// settings array sent with the request (SetSettings) and then calls the service interface the
    /// provider implements. The virtual members below are the generic service-item operations of
    /// ServiceProviderController; a provider overrides those that mean something for its service.
    /// </summary>
    public abstract class HostingServiceProviderBase
    {
        /// <summary>
        /// Settings of the service this provider instance works for; empty until SetSettings.
        /// </summary>
        public ServiceProviderSettings ProviderSettings { get; private set; } = new ServiceProviderSettings();

        public virtual void SetSettings(string[] settings)
        {
            ProviderSettings = new ServiceProviderSettings(settings);
        }

        /// <summary>Installs the service; returns the messages of the install (none by default).</summary>
        public virtual string[] Install()
        {
            return Array.Empty<string>();
        }

        /// <summary>Settings the provider proposes for a new service; none by default.</summary>
        public virtual SettingPair[] GetProviderDefaultSettings()
        {
            return Array.Empty<SettingPair>();
        }

        /// <summary>Nothing is installed by default, so nothing is removed.</summary>
        public virtual void Uninstall()
        {
        }

        public abstract bool IsInstalled();

        /// <summary>A provider whose items have no enabled state ignores the call.</summary>
        public virtual void ChangeServiceItemsState(ServiceProviderItem[] items, bool enabled)
        {
        }

        /// <summary>A provider that keeps no items of its own has nothing to delete.</summary>
        public virtual void DeleteServiceItems(ServiceProviderItem[] items)
        {
        }

        /// <summary>A provider that does not measure disk space reports no items.</summary>
        public virtual ServiceProviderItemDiskSpace[] GetServiceItemsDiskSpace(ServiceProviderItem[] items)
        {
            return Array.Empty<ServiceProviderItemDiskSpace>();
        }

        /// <summary>A provider that does not measure bandwidth reports no items.</summary>
        public virtual ServiceProviderItemBandwidth[] GetServiceItemsBandwidth(ServiceProviderItem[] items, DateTime since)
        {
            return Array.Empty<ServiceProviderItemBandwidth>();
        }
    }
}
