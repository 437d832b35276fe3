/*
 * Exposes the ServiceProvider remote operations as typed client calls, each one a POST to an
 * address built by EnviromentHelper.GetUri from "ServiceProvider/" plus the operation name. Every
 * operation comes in two forms: the Async method awaits SendPostRequestAsync from the ServiceProxy
 * base, while its synchronous twin passes the same call to AsyncHelpers.RunSync and works on the
 * response that comes back. Both forms then check IsSuccess, throw the exception built by
 * GetException on failure, and otherwise return Data or nothing. The class declares no fields, so
 * the calls here share no state and need no particular order.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Core;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    /// <summary>
    /// SendPostRequestAsync comes from the ServiceProxy base; each method here only picks the
    /// route, shapes the request body and chooses the type Data is read as.
    /// </summary>
    public class ServiceProviderProxy : ServiceProxy
    {
        /// <summary>
        /// Operations with no input still post a body, the empty anonymous object, so every call
        /// takes the same POST path.
        /// </summary>
        public string[] Install()
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("ServiceProvider/Install"), new { }));
            // A failed response is never handed to the caller: GetException turns it into a thrown
            // exception, so callers get either Data or an exception. The same check follows every
            // request below.
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Uses the same route string as Install, so a change to the route has to be made in both
        /// forms.
        /// </summary>
        public async Task<string[]> InstallAsync()
        {
            var response = await this.SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("ServiceProvider/Install"), new { });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// The first type argument is the type Data is read as, here SettingPair[]; the second is
        /// given as object for the body, which is why an empty anonymous object or a bare array can
        /// be passed.
        /// </summary>
        public SettingPair[] GetProviderDefaultSettings()
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<SettingPair[], object>(EnviromentHelper.GetUri("ServiceProvider/GetProviderDefaultSettings"), new { }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        public async Task<SettingPair[]> GetProviderDefaultSettingsAsync()
        {
            var response = await this.SendPostRequestAsync<SettingPair[], object>(EnviromentHelper.GetUri("ServiceProvider/GetProviderDefaultSettings"), new { });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Uses the SendPostRequestAsync overload without type arguments, so the response serves
        /// only the IsSuccess check and nothing is returned.
        /// </summary>
        public void Uninstall()
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("ServiceProvider/Uninstall"), new { }));
            if (!response.IsSuccess) throw response.GetException();
        }

        public async Task UninstallAsync()
        {
            var response = await this.SendPostRequestAsync(EnviromentHelper.GetUri("ServiceProvider/Uninstall"), new { });
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// A failed request throws instead of returning false, so a false result means the call
        /// succeeded and Data was false.
        /// </summary>
        public bool IsInstalled()
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ServiceProvider/IsInstalled"), new { }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        public async Task<bool> IsInstalledAsync()
        {
            var response = await this.SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("ServiceProvider/IsInstalled"), new { });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        public void ChangeServiceItemsState(SoapServiceProviderItem[] items, bool enabled)
        {
            // Both values are wrapped in an anonymous object whose property names, items and
            // enabled, come from the parameter names, so renaming either parameter changes the
            // posted body.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("ServiceProvider/ChangeServiceItemsState"), new
            {
                items,
                enabled
            }));
            if (!response.IsSuccess) throw response.GetException();
        }
        public async Task ChangeServiceItemsStateAsync(SoapServiceProviderItem[] items, bool enabled)
        {
            var response = await this.SendPostRequestAsync(EnviromentHelper.GetUri("ServiceProvider/ChangeServiceItemsState"), new
            {
                items,
                enabled
            });
            if (!response.IsSuccess) throw response.GetException();
        }

        public void DeleteServiceItems(SoapServiceProviderItem[] items)
        {
            // Unlike ChangeServiceItemsState, the items array itself is the body, with no wrapping
            // property name; no null or empty check is made before it is sent.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("ServiceProvider/DeleteServiceItems"), items));
            if (!response.IsSuccess) throw response.GetException();
        }
        public async Task DeleteServiceItemsAsync(SoapServiceProviderItem[] items)
        {
            var response = await this.SendPostRequestAsync(EnviromentHelper.GetUri("ServiceProvider/DeleteServiceItems"), items);
            if (!response.IsSuccess) throw response.GetException();
        }

        public ServiceProviderItemDiskSpace[] GetServiceItemsDiskSpace(SoapServiceProviderItem[] items)
        {
            // Also posts the bare items array, not an object holding it, and reads Data as a
            // ServiceProviderItemDiskSpace array.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ServiceProviderItemDiskSpace[], object>(EnviromentHelper.GetUri("ServiceProvider/GetServiceItemsDiskSpace"), items));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        public async Task<ServiceProviderItemDiskSpace[]> GetServiceItemsDiskSpaceAsync(SoapServiceProviderItem[] items)
        {
            var response = await this.SendPostRequestAsync<ServiceProviderItemDiskSpace[], object>(EnviromentHelper.GetUri("ServiceProvider/GetServiceItemsDiskSpace"), items);
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        public ServiceProviderItemBandwidth[] GetServiceItemsBandwidth(SoapServiceProviderItem[] items, DateTime since)
        {
            // The body carries the properties items and since, named after the parameters; since
            // is passed as the DateTime it was given, so how its time zone travels rests on how
            // SendPostRequestAsync serializes the body.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ServiceProviderItemBandwidth[], object>(EnviromentHelper.GetUri("ServiceProvider/GetServiceItemsBandwidth"), new
            {
                items,
                since
            }));

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        public async Task<ServiceProviderItemBandwidth[]> GetServiceItemsBandwidthAsync(SoapServiceProviderItem[] items, DateTime since)
        {
            var response = await this.SendPostRequestAsync<ServiceProviderItemBandwidth[], object>(EnviromentHelper.GetUri("ServiceProvider/GetServiceItemsBandwidth"), new
            {
                items,
                since
            });

            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Returns the InstalledProvider array from Data without any filtering or copying; the
        /// empty body matches the other parameterless calls.
        /// </summary>
        public InstalledProvider[] AllInstalled()
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<InstalledProvider[], object>(EnviromentHelper.GetUri("ServiceProvider/AllInstalled"), new { }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        public async Task<InstalledProvider[]> AllInstalledAsync()
        {
            var response = await this.SendPostRequestAsync<InstalledProvider[], object>(EnviromentHelper.GetUri("ServiceProvider/AllInstalled"), new { });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        /// <summary>
        /// As with Uninstall, completing without an exception is the only result the caller gets.
        /// </summary>
        public void UpgradeServer()
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(EnviromentHelper.GetUri("ServiceProvider/UpgradeServer"), new { }));
            if (!response.IsSuccess) throw response.GetException();
        }
        public async Task UpgradeServerAsync()
        {
            var response = await this.SendPostRequestAsync(EnviromentHelper.GetUri("ServiceProvider/UpgradeServer"), new { });
            if (!response.IsSuccess) throw response.GetException();
        }
        public InstallerLogEntry GetInstallationLog()
        {
            // Data here is a single InstallerLogEntry, not an array, and is returned without a
            // null check.
            var response = AsyncHelpers.RunSync(() =>this.SendPostRequestAsync<InstallerLogEntry, object>(EnviromentHelper.GetUri("ServiceProvider/GetInstallationLog"), new { }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        public async Task<InstallerLogEntry> GetInstallationLogAsync()
        {
            var response = await this.SendPostRequestAsync<InstallerLogEntry, object>(EnviromentHelper.GetUri("ServiceProvider/GetInstallationLog"), new { });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        public double GetServerFreeSpacePercents()
        {
            // Data is read as a double and returned unchanged; any scaling or rounding of the
            // percentage is left to the server.
            var response = AsyncHelpers.RunSync(() =>this.SendPostRequestAsync<double, object>(EnviromentHelper.GetUri("ServiceProvider/GetServerFreeSpacePercents"),new{}));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        public async Task<double> GetServerFreeSpacePercentsAsync()
        {
            var response = await this.SendPostRequestAsync<double, object>(EnviromentHelper.GetUri("ServiceProvider/GetServerFreeSpacePercents"), new { });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

    }
}
