#pragma warning disable

using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Blocking form of the delete, sending the organization settings and the device id under
        /// the property names settings and deviceId, and returning nothing on success.
        /// </summary>
        public void DeleteAutopilotDevice(OrganizationO365Settings settings, string deviceId)
        {
            // The untyped SendPostRequestAsync overload is used because no data comes back, and
            // AsyncHelpers.RunSync runs the returned task and hands back its ApiResponse so the
            // rest of the method can stay synchronous.
            var result = AsyncHelpers.RunSync<ApiResponse>(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAutopilotDevice"), new
            {
                settings = settings,
                deviceId = deviceId,
            }));

            // A failed response is turned into an exception here rather than returned, so callers
            // learn of failure only by catching it, and on success the response is simply dropped.
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Same request and failure rule as DeleteAutopilotDevice, but awaited, so the exception
        /// from GetException surfaces when the returned task is awaited rather than at the call
        /// itself.
        /// </summary>
        public async Task DeleteAutopilotDeviceAsync(OrganizationO365Settings settings, string deviceId)
        {
            // The endpoint path and payload shape must match the blocking form, and the two are
            // kept in step by hand because they share no code.
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAutopilotDevice"), new
            {
                settings = settings,
                deviceId = deviceId,
            });

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Asks whether a directory device id is registered with Autopilot, and the payload
        /// property is azureAdDeviceId here while the delete methods send deviceId.
        /// </summary>
        public bool IsDeviceAutopilotRegistered(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            // The generic overload takes bool as the response data type and object as the payload
            // type, which is how the reply is read as ApiResponse<bool>.
            var result = AsyncHelpers.RunSync<ApiResponse<bool>>(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsDeviceAutopilotRegistered"), new
            {
                settings = settings,
                azureAdDeviceId = azureAdDeviceId,
            }));

            // Checked before Data is read, so a failed call never yields a default false that
            // could be mistaken for an unregistered device.
            if (!result.IsSuccess)
                throw result.GetException();

            // Returned exactly as the response carries it, with no further check.
            return result.Data;
        }


        /// <summary>
        /// Awaitable twin of IsDeviceAutopilotRegistered with the same endpoint, payload and
        /// throw-on-failure rule.
        /// </summary>
        public async Task<bool> IsDeviceAutopilotRegisteredAsync(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsDeviceAutopilotRegistered"), new
            {
                settings = settings,
                azureAdDeviceId = azureAdDeviceId,
            });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }


        /// <summary>
        /// Checks whether a device with the given directory id exists, and its request differs from
        /// the Autopilot registration check only in the endpoint path, so swapping the two paths
        /// would silently swap the answers.
        /// </summary>
        public bool IsAzureAdDeviceExists(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<bool>>(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsAzureAdDeviceExists"), new
            {
                settings = settings,
                azureAdDeviceId = azureAdDeviceId,
            }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }


        /// <summary>
        /// Awaitable twin of IsAzureAdDeviceExists, and as with the other checks, false is returned
        /// only when the call itself succeeded.
        /// </summary>
        public async Task<bool> IsAzureAdDeviceExistsAsync(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            var result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsAzureAdDeviceExists"), new
            {
                settings = settings,
                azureAdDeviceId = azureAdDeviceId,
            });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }


        /// <summary>
        /// Lists the imported Autopilot devices for one organization.
        /// </summary>
        public AutopilotImportedDevice[] GetAutopilotImportedDevices(OrganizationO365Settings settings)
        {
            // Unlike every other method here, the settings object is sent as the whole payload
            // instead of inside an anonymous wrapper, so the request body has no settings
            // property, and any change to this must be matched by the receiving endpoint.
            var result = AsyncHelpers.RunSync<ApiResponse<AutopilotImportedDevice[]>>(() => SendPostRequestAsync<AutopilotImportedDevice[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAutopilotImportedDevices"), settings));

            if (!result.IsSuccess)
                throw result.GetException();

            // Data is passed through unchanged, and this method does not replace a null with an
            // empty array.
            return result.Data;
        }


        /// <summary>
        /// Awaitable twin of GetAutopilotImportedDevices, which sends settings unwrapped in the
        /// same way.
        /// </summary>
        public async Task<AutopilotImportedDevice[]> GetAutopilotImportedDevicesAsync(OrganizationO365Settings settings)
        {
            var result = await SendPostRequestAsync<AutopilotImportedDevice[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAutopilotImportedDevices"), settings);

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }


        /// <summary>
        /// Sends a device record to be imported together with the settings and returns the
        /// AutopilotImportedDevice taken from the response Data, not the argument that was passed
        /// in.
        /// </summary>
        public AutopilotImportedDevice AddAutopilotImportedDevice(OrganizationO365Settings settings, AutopilotImportedDevice device)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<AutopilotImportedDevice>>(() => SendPostRequestAsync<AutopilotImportedDevice, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddAutopilotImportedDevice"), new
            {
                settings = settings,
                device = device,
            }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }


        /// <summary>
        /// Awaitable twin of AddAutopilotImportedDevice with the same settings and device payload.
        /// </summary>
        public async Task<AutopilotImportedDevice> AddAutopilotImportedDeviceAsync(OrganizationO365Settings settings, AutopilotImportedDevice device)
        {
            var result = await SendPostRequestAsync<AutopilotImportedDevice, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddAutopilotImportedDevice"), new
            {
                settings = settings,
                device = device,
            });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }


        /// <summary>
        /// Fetches one imported device by its id, and the payload property is named id here rather
        /// than deviceId.
        /// </summary>
        public AutopilotImportedDevice GetAutopilotImportedDevice(OrganizationO365Settings settings, string id)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<AutopilotImportedDevice>>(() => SendPostRequestAsync<AutopilotImportedDevice, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAutopilotImportedDevice"), new
            {
                settings = settings,
                id = id,
            }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }


        /// <summary>
        /// Awaitable twin of GetAutopilotImportedDevice with the same endpoint and payload.
        /// </summary>
        public async Task<AutopilotImportedDevice> GetAutopilotImportedDeviceAsync(OrganizationO365Settings settings, string id)
        {
            var result = await SendPostRequestAsync<AutopilotImportedDevice, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAutopilotImportedDevice"), new
            {
                settings = settings,
                id = id,
            });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }


        /// <summary>
        /// Maps a directory device id to a managed device id, which is the kind of id the
        /// primary-user methods below take as managedDeviceId.
        /// </summary>
        public string FindManagedDeviceIdByAzureAdDeviceId(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<string>>(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/FindManagedDeviceIdByAzureAdDeviceId"), new
            {
                settings = settings,
                azureAdDeviceId = azureAdDeviceId,
            }));

            if (!result.IsSuccess)
                throw result.GetException();

            // A successful response is returned as is, so whatever Data holds, null included,
            // reaches the caller without an exception.
            return result.Data;
        }


        /// <summary>
        /// Awaitable twin of FindManagedDeviceIdByAzureAdDeviceId with the same endpoint and
        /// payload.
        /// </summary>
        public async Task<string> FindManagedDeviceIdByAzureAdDeviceIdAsync(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            var result = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/FindManagedDeviceIdByAzureAdDeviceId"), new
            {
                settings = settings,
                azureAdDeviceId = azureAdDeviceId,
            });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }


        /// <summary>
        /// Sets the primary user of a managed device by sending three properties (the settings, the
        /// managed device id and the user's azureObjectId), and returns nothing on success.
        /// </summary>
        public void SetManagedDevicePrimaryUser(OrganizationO365Settings settings, string managedDeviceId, string azureObjectId)
        {
            var result = AsyncHelpers.RunSync<ApiResponse>(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetManagedDevicePrimaryUser"), new
            {
                settings = settings,
                managedDeviceId = managedDeviceId,
                azureObjectId = azureObjectId,
            }));

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of SetManagedDevicePrimaryUser, where failure surfaces when the task is
        /// awaited.
        /// </summary>
        public async Task SetManagedDevicePrimaryUserAsync(OrganizationO365Settings settings, string managedDeviceId, string azureObjectId)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetManagedDevicePrimaryUser"), new
            {
                settings = settings,
                managedDeviceId = managedDeviceId,
                azureObjectId = azureObjectId,
            });

            if (!result.IsSuccess)
                throw result.GetException();
        }


        /// <summary>
        /// Reads the primary user of a managed device back as a ManagedDevicePrimaryUser taken from
        /// Data.
        /// </summary>
        public ManagedDevicePrimaryUser GetManagedDevicePrimaryUser(OrganizationO365Settings settings, string managedDeviceId)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<ManagedDevicePrimaryUser>>(() => SendPostRequestAsync<ManagedDevicePrimaryUser, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetManagedDevicePrimaryUser"), new
            {
                settings = settings,
                managedDeviceId = managedDeviceId,
            }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }


        /// <summary>
        /// Awaitable twin of GetManagedDevicePrimaryUser with the same endpoint and payload.
        /// </summary>
        public async Task<ManagedDevicePrimaryUser> GetManagedDevicePrimaryUserAsync(OrganizationO365Settings settings, string managedDeviceId)
        {
            var result = await SendPostRequestAsync<ManagedDevicePrimaryUser, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetManagedDevicePrimaryUser"), new
            {
                settings = settings,
                managedDeviceId = managedDeviceId,
            });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }


        /// <summary>
        /// Sends a group name with an array of device ids in a single request and returns the
        /// DeviceGroupOperationResult from Data, and the array is passed as given with no check
        /// here for null, empty or duplicate entries.
        /// </summary>
        public DeviceGroupOperationResult SetGroupDevices(OrganizationO365Settings settings, string groupName, string[] devicesIds)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<DeviceGroupOperationResult>>(() => SendPostRequestAsync<DeviceGroupOperationResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetGroupDevices"), new
            {
                settings = settings,
                groupName = groupName,
                devicesIds = devicesIds,
            }));

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }


        /// <summary>
        /// Awaitable twin of SetGroupDevices with the same group name and id array payload.
        /// </summary>
        public async Task<DeviceGroupOperationResult> SetGroupDevicesAsync(OrganizationO365Settings settings, string groupName, string[] devicesIds)
        {
            var result = await SendPostRequestAsync<DeviceGroupOperationResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/SetGroupDevices"), new
            {
                settings = settings,
                groupName = groupName,
                devicesIds = devicesIds,
            });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }


        /// <summary>
        /// Returns the device ids of the named group as the string array carried in Data.
        /// </summary>
        public string[] GetGroupDevicesIds(OrganizationO365Settings settings, string groupName)
        {
            var result = AsyncHelpers.RunSync<ApiResponse<string[]>>(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetGroupDevicesIds"), new
            {
                settings = settings,
                groupName = groupName,
            }));

            if (!result.IsSuccess)
                throw result.GetException();

            // As with the other lists, a null Data on success is not turned into an empty array
            // here.
            return result.Data;
        }


        /// <summary>
        /// Awaitable twin of GetGroupDevicesIds with the same endpoint and payload.
        /// </summary>
        public async Task<string[]> GetGroupDevicesIdsAsync(OrganizationO365Settings settings, string groupName)
        {
            var result = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetGroupDevicesIds"), new
            {
                settings = settings,
                groupName = groupName,
            });

            if (!result.IsSuccess)
                throw result.GetException();

            return result.Data;
        }


        /// <summary>
        /// Adds one device by id to a group addressed by its name, whereas RenameGroupById
        /// addresses a group by its id.
        /// </summary>
        public void AddDeviceToGroup(OrganizationO365Settings settings, string groupName, string deviceId)
        {
            var result = AsyncHelpers.RunSync<ApiResponse>(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddDeviceToGroup"), new
            {
                settings = settings,
                groupName = groupName,
                deviceId = deviceId,
            }));

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of AddDeviceToGroup with the same three-property payload.
        /// </summary>
        public async Task AddDeviceToGroupAsync(OrganizationO365Settings settings, string groupName, string deviceId)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddDeviceToGroup"), new
            {
                settings = settings,
                groupName = groupName,
                deviceId = deviceId,
            });

            if (!result.IsSuccess)
                throw result.GetException();
        }


        /// <summary>
        /// Removes one device from a named group, and its payload has the same shape as
        /// AddDeviceToGroup, so only the endpoint path tells the two requests apart.
        /// </summary>
        public void RemoveDeviceFromGroup(OrganizationO365Settings settings, string groupName, string deviceId)
        {
            var result = AsyncHelpers.RunSync<ApiResponse>(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveDeviceFromGroup"), new
            {
                settings = settings,
                groupName = groupName,
                deviceId = deviceId,
            }));

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of RemoveDeviceFromGroup with the same endpoint and payload.
        /// </summary>
        public async Task RemoveDeviceFromGroupAsync(OrganizationO365Settings settings, string groupName, string deviceId)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveDeviceFromGroup"), new
            {
                settings = settings,
                groupName = groupName,
                deviceId = deviceId,
            });

            if (!result.IsSuccess)
                throw result.GetException();
        }


        /// <summary>
        /// Renames a group found by its current name, sending both oldGroupName and newGroupName,
        /// and returns nothing on success.
        /// </summary>
        public void RenameDevicesGroup(OrganizationO365Settings settings, string oldGroupName, string newGroupName)
        {
            var result = AsyncHelpers.RunSync<ApiResponse>(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RenameDevicesGroup"), new
            {
                settings = settings,
                oldGroupName = oldGroupName,
                newGroupName = newGroupName,
            }));

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of RenameDevicesGroup with the same endpoint and payload.
        /// </summary>
        public async Task RenameDevicesGroupAsync(OrganizationO365Settings settings, string oldGroupName, string newGroupName)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RenameDevicesGroup"), new
            {
                settings = settings,
                oldGroupName = oldGroupName,
                newGroupName = newGroupName,
            });

            if (!result.IsSuccess)
                throw result.GetException();
        }


        /// <summary>
        /// Renames a group found by its id, sending groupId in place of an old name along with
        /// newGroupName.
        /// </summary>
        public void RenameGroupById(OrganizationO365Settings settings, string groupId, string newGroupName)
        {
            var result = AsyncHelpers.RunSync<ApiResponse>(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RenameGroupById"), new
            {
                settings = settings,
                groupId = groupId,
                newGroupName = newGroupName,
            }));

            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable twin of RenameGroupById with the same endpoint and payload.
        /// </summary>
        public async Task RenameGroupByIdAsync(OrganizationO365Settings settings, string groupId, string newGroupName)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/RenameGroupById"), new
            {
                settings = settings,
                groupId = groupId,
                newGroupName = newGroupName,
            });

            if (!result.IsSuccess)
                throw result.GetException();
        }
    }
}
