/*
 * Reads and changes directory devices, Intune managed devices, Windows Autopilot identities and
 * tenant-wide OAuth2 permission grants through the Microsoft Graph client, and maps the results
 * into the program's own device types. Most methods block on the async Graph calls with Task.Run
 * plus Result or Wait, so failures reach callers wrapped in AggregateException. Listing methods
 * request the first page with Top set to PageSize and then let a PageIterator follow the remaining
 * pages, collecting each item through a callback that returns true to keep going.
 * GetManagedDevices builds its serial-number lookup before walking the devices, then enriches each
 * device with owner and group details through further per-device requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Base.Log;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using ComplianceState = Microsoft.Graph.Models.ComplianceState;
using ManagedDevice = Microsoft.Graph.Models.ManagedDevice;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public partial class MicrosoftGraphApiClient : IGraphApiClient
    {
        #region IGraphApiClient Impl

        /// <summary>
        /// Grants the scopes tenant-wide (consent type AllPrincipals). If a grant of the client to
        /// the resource is already listed, the missing scopes are merged into it. If none is
        /// listed, a new grant is created that runs for one year.
        /// </summary>
        public void GrantOAuth2PermissionAllPrincipals(string clientServicePrincipalId, string resourceServicePrincipalId, string scope)
        {
            //https://docs.microsoft.com/en-us/graph/api/oauth2permissiongrant-list
            var grants = Task.Run(async () => await Client.Oauth2PermissionGrants.GetAsync()).Result;
            // Only a grant of this client to this resource is merged into; grants of other
            // clients or resources are left alone.
            var existingGrant = grants?.Value?.FirstOrDefault(g =>
                string.Equals(g.ClientId, clientServicePrincipalId, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(g.ResourceId, resourceServicePrincipalId, StringComparison.OrdinalIgnoreCase));
            // Scopes are space-separated; RemoveEmptyEntries makes "User.Read  Mail.Read" give two
            // scopes, not three.
            var requestedScopes = scope.Split(' ', StringSplitOptions.RemoveEmptyEntries);

            if (existingGrant != null)
            {
                var grantedScopes = (existingGrant.Scope ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // Nothing is sent when every requested scope is already granted, ignoring case:
                // granted "User.Read Mail.Read" with requested "mail.read" returns here.
                if (requestedScopes.All(x => grantedScopes.Contains(x, StringComparer.OrdinalIgnoreCase)))
                {
                    return;
                }

                // Union keeps the granted scopes first and adds only the new ones, ignoring case:
                // granted "User.Read" with requested "user.read Files.Read" yields "User.Read
                // Files.Read".
                var mergedScope = string.Join(" ", grantedScopes.Union(requestedScopes, StringComparer.OrdinalIgnoreCase));
                // The patch body sets only Scope, so the grant's client, resource and consent type
                // are left as they were.
                Task.Run(async () => await Client.Oauth2PermissionGrants[existingGrant.Id].PatchAsync(new OAuth2PermissionGrant
                {
                    Scope = mergedScope
                })).Wait();
                
                return;
            }

            // PrincipalId stays null because a grant with consent type AllPrincipals covers every
            // user, and startTime and expiryTime travel in AdditionalData.
            Task.Run(()=>Client.Oauth2PermissionGrants.PostAsync(new OAuth2PermissionGrant
            {
                ClientId = clientServicePrincipalId,
                Scope = scope,
                ConsentType = "AllPrincipals",
                AdditionalData = { ["expiryTime"] = DateTimeOffset.UtcNow.AddYears(1), ["startTime"] = DateTimeOffset.UtcNow },
                PrincipalId = null,
                ResourceId = resourceServicePrincipalId,
            })).Wait();
        }

        public AadDevice[] GetAllDevices()
        {
            var result = new List<AadDevice>();
            // Only the first page is fetched here; the iterator below requests every following
            // page through the same client.
            var getRequestResult = Task.Run(async () =>
                await Client.Devices.GetAsync((config) => { config.QueryParameters.Top = PageSize; })).Result;

            var pageIterator = PageIterator<Device, DeviceCollectionResponse>.CreatePageIterator(
                Client,
                getRequestResult,
                (device) =>
                {
                    result.Add(Convert(device));
                    return true; // Return true to continue iteration
                });

            // Blocks until all pages are read, so the returned array holds every device the tenant
            // lists.
            Task.Run(async () => await pageIterator.IterateAsync()).Wait();

            return result.ToArray();
        }

        public ManagedDeviceInfo[] GetManagedDevices()
        {
            // The serial map is built once up front, so each device below needs only a dictionary
            // lookup to find its serial.
            var serialByDeviceId = GetAutopilotSerialsByAzureAdDeviceId();
            var result = new List<ManagedDeviceInfo>();
            var getRequestResult = Task.Run(async () =>
                await Client.Devices.GetAsync((config) => { config.QueryParameters.Top = PageSize; })).Result;

            var pageIterator = PageIterator<Device, DeviceCollectionResponse>.CreatePageIterator(
                Client,
                getRequestResult,
                (device) =>
                {
                    var managedDeviceInfo = new ManagedDeviceInfo
                    {
                        Activity = device.ApproximateLastSignInDateTime,
                        DeviceId = device.DeviceId,
                        ObjectId = device.Id,
                        ManagementAgent = device.ManagementType,
                        Enabled = device.AccountEnabled.GetValueOrDefault(),
                        JoinType = device.EnrollmentType,
                        OperatingSystem = device.OperatingSystem,
                        Registered = device.RegistrationDateTime,
                        Version = device.OperatingSystemVersion,
                        DisplayName = device.DisplayName,
                        Ownership = device.DeviceOwnership,
                        IsCompliant = device.IsCompliant
                    };

                    // Keys match ignoring case; a device with no DeviceId, or no Autopilot
                    // identity for it, keeps SerialNumber unset.
                    if (!string.IsNullOrEmpty(device.DeviceId) && serialByDeviceId.TryGetValue(device.DeviceId!, out var serial))
                    {
                        managedDeviceInfo.SerialNumber = serial;
                    }
                    
                    // Each device costs an owner request and a user lookup, then one membership
                    // request plus one group request per membership, all made while the page
                    // iterator runs.
                    PopulateOwnerInfo(device.Id, managedDeviceInfo);
                    PopulateGroupInfo(device.Id, managedDeviceInfo);

                    result.Add(managedDeviceInfo);
                    return true; // Return true to continue iteration
                });

            Task.Run(async () => await pageIterator.IterateAsync()).Wait();

            return result.ToArray();
        }

        private Dictionary<string, string> GetAutopilotSerialsByAzureAdDeviceId()
        {
            // Keys are Azure AD device IDs compared ignoring case; when two identities share one
            // device ID, the identity seen later overwrites the earlier serial.
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                var getRequestResult = Task.Run(async () =>
                    await Client.DeviceManagement.WindowsAutopilotDeviceIdentities.GetAsync(config => { config.QueryParameters.Top = PageSize; })).Result;

                var iterator = PageIterator<WindowsAutopilotDeviceIdentity, WindowsAutopilotDeviceIdentityCollectionResponse>.CreatePageIterator(
                    Client,
                    getRequestResult,
                    identity =>
                    {
                        // Identities missing either the device ID or the serial are skipped, since
                        // neither can be used as a key or a value.
                        if (!string.IsNullOrEmpty(identity.AzureActiveDirectoryDeviceId) && !string.IsNullOrEmpty(identity.SerialNumber))
                        {
                            map[identity.AzureActiveDirectoryDeviceId!] = identity.SerialNumber;
                        }

                        return true;
                    });

                Task.Run(async () => await iterator.IterateAsync()).Wait();
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so GetManagedDevices still runs and gets an
                // empty map, or the entries read before the failure.
                Log.WriteError(ex);
            }

            return map;
        }

        private void PopulateOwnerInfo(string deviceId, ManagedDeviceInfo deviceInfo)
        {
            // The key is the device's directory object Id, which GetManagedDevices passes in, not
            // its DeviceId.
            var registeredOwners = Task.Run(async () =>
                await Client.Devices[deviceId].RegisteredOwners.GetAsync()).Result;

            if (registeredOwners != null && registeredOwners.Value != null && registeredOwners.Value.Any())
            {
                // Only the first registered owner is used; any further owners are ignored.
                var firstOwner = registeredOwners.Value[0];
                var user = GetGraphUserByObjectId(firstOwner.Id, null, null);
                // If the user lookup yields null, Owner and UserPrincipalName keep whatever they
                // held.
                if (user != null)
                {
                    deviceInfo.Owner = user.DisplayName;
                    deviceInfo.UserPrincipalName = user.UserPrincipalName;
                }
            }
        }

        private void PopulateGroupInfo(string deviceId, ManagedDeviceInfo deviceInfo)
        {
            List<string> groupNames = new List<string>();
            
            // MemberOf returns bare directory objects, so each one is fetched again through Groups
            // below to read its display name.
            var memberOf = Task.Run(async () =>
                await Client.Devices[deviceId].MemberOf.GetAsync()).Result;

            if (memberOf != null && memberOf.Value != null && memberOf.Value.Any())
            {
                foreach (var deviceGroup in memberOf.Value)
                {
                    var group = Task.Run(async () =>
                        await Client.Groups[deviceGroup.Id].GetAsync()).Result;

                    if (group != null)
                    {
                        groupNames.Add(group.DisplayName);
                    }
                }
            }

            if (groupNames.Any())
            {
                // Names are joined with "; ", as in "Sales; Laptops"; when no group resolves,
                // Groups is left unset.
                deviceInfo.Groups = string.Join("; ", groupNames);
            }
        }
        
        public AadManagedDevice[] GetAllManagedDevices()
        {
            var result = new List<AadManagedDevice>();

            ManagedDeviceCollectionResponse requestResult;
            try
            {
                requestResult = Task.Run(async () => await Client.DeviceManagement.ManagedDevices
                    .GetAsync((config) =>
                    {
                        config.QueryParameters.Top = PageSize;
                        // Select limits each record to the fields mapped below, so any other
                        // ManagedDevice property reads as null.
                        config.QueryParameters.Select = new[]
                        {
                            "id",
                            "deviceName",
                            "complianceState",
                            "managedDeviceOwnerType",
                            // Additional Fields:
                            "userId",
                            "userPrincipalName",
                            "lastSyncDateTime",
                            "azureADDeviceId"
                        };
                    }))
                    .Result;
            }
            catch (AggregateException ex) when (IsIntuneNotAvailable(ex))
            {
                // Returns null, not an empty array, when the message marks Intune as not
                // applicable to the tenant, so callers must check for null. Failures while paging
                // are not caught here.
                return null;
            }

            // Create the page iterator
            var pageIterator = PageIterator<ManagedDevice, ManagedDeviceCollectionResponse>.CreatePageIterator(
                Client,
                requestResult,
                (device) =>
                {
                    // IsCompliant is true only for the Compliant state; every other state maps to
                    // false.
                    result.Add(new AadManagedDevice
                    {
                        Id = device.Id,
                        DisplayName = device.DeviceName,
                        IsCompliant = device.ComplianceState.GetValueOrDefault() == ComplianceState.Compliant,
                        OwnerType = (AadManagedDeviceOwnerType)Enum.Parse(typeof(AadManagedDeviceOwnerType),
                            device.ManagedDeviceOwnerType.ToString()),
                        UserId = device.UserId,
                        UserPrincipalName = device.UserPrincipalName,
                        LastSyncDateTime = device.LastSyncDateTime,
                        AzureAdDeviceId = device.AzureADDeviceId
                    });
                    return true; // Return true to continue iteration
                });
            Task.Run(async () => await pageIterator.IterateAsync()).Wait();

            return result.ToArray();
        }

        private static bool IsIntuneNotAvailable(Exception ex)
        {
            // Walks the InnerException chain and recurses into every inner exception of each
            // AggregateException, returning true at the first message that contains the phrase,
            // ignoring case; an AggregateException whose inner Graph error carries "Not applicable
            // to target tenant" gives true.
            for (var e = ex; e != null; e = e.InnerException)
            {
                if (e is AggregateException aggregate &&
                    aggregate.InnerExceptions.Any(IsIntuneNotAvailable))
                    return true;
                if (e.Message?.Contains("not applicable to target tenant", StringComparison.OrdinalIgnoreCase) is true)
                    return true;
            }

            return false;
        }

        public AutopilotImportedDevice[] GetAutopilotImportedDevices()
        {
            var result = new List<AutopilotImportedDevice>();
            // This first request sets no page size, so the service's default page size applies
            // before the iterator follows the next pages.
            var requestResult = Task.Run(async () => await Client.DeviceManagement.ImportedWindowsAutopilotDeviceIdentities.GetAsync()).Result;

            // Create the page iterator
            var pageIterator = PageIterator<ImportedWindowsAutopilotDeviceIdentity, ImportedWindowsAutopilotDeviceIdentityCollectionResponse>.CreatePageIterator(
                Client,
                requestResult,
                (device) =>
                {
                    // Only the assigned user principal name is copied; Id and the other fields
                    // stay unset in these results.
                    result.Add(new AutopilotImportedDevice
                    {
                        AssignedUserPrincipalName = device.AssignedUserPrincipalName
                    });
                    return true; // Return true to continue iteration
                });

            Task.Run(async () => await pageIterator.IterateAsync()).Wait();
            return result.ToArray();
        }

        public AutopilotImportedDevice GetAutopilotImportedDevice(string id)
        {

            try
            {

                // The key is the imported identity's Id within the
                // ImportedWindowsAutopilotDeviceIdentities collection.
                var task = Task.Run(async () => await Client.DeviceManagement.ImportedWindowsAutopilotDeviceIdentities[id].GetAsync()).Result;
                if (task == null)
                    return null;
                return new AutopilotImportedDevice
                {
                    Id = task.Id,
                    AssignedUserPrincipalName = task.AssignedUserPrincipalName,
                    DeviceImportStatus = Enum.Parse<AutopilotDeviceImportStatus>((task.State?.DeviceImportStatus ?? default).ToString()),
                    GroupTag = task.GroupTag,
                    HardwareIdentifier = task.HardwareIdentifier,
                    ImportId = task.ImportId,
                    SerialNumber = task.SerialNumber

                };
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so a null result means either no such
                // record or a failed request.
                Log.WriteError(ex);
            }

            return null;
        }
       

        public AutopilotImportedDevice AddAutopilotImportedDevice(AutopilotImportedDevice autopilotDevice)
        {
            // The new identity is posted with its import status set to Pending and an empty
            // product key.
            var device = new ImportedWindowsAutopilotDeviceIdentity
            {
                AssignedUserPrincipalName = autopilotDevice.AssignedUserPrincipalName,
                GroupTag = autopilotDevice.GroupTag,
                HardwareIdentifier = autopilotDevice.HardwareIdentifier,
                SerialNumber = autopilotDevice.SerialNumber,
                ProductKey = string.Empty,
                State = new ImportedWindowsAutopilotDeviceIdentityState
                {
                    DeviceImportStatus = ImportedWindowsAutopilotDeviceIdentityImportStatus.Pending
                }
            };

            ImportedWindowsAutopilotDeviceIdentity result = null;

            result = Task.Run(async () => await Client.DeviceManagement.ImportedWindowsAutopilotDeviceIdentities.PostAsync(device)).Result;


            return new AutopilotImportedDevice
            {
                Id = result.Id,
                AssignedUserPrincipalName = result.AssignedUserPrincipalName,
                DeviceImportStatus = Enum.Parse<AutopilotDeviceImportStatus>((device.State?.DeviceImportStatus ?? default).ToString()),
                SerialNumber = result.SerialNumber
            };
        }

        /// <summary>
        /// Converts the owner type by its name into the Graph enum, so both enums must share member
        /// names.
        /// </summary>
        public void UpdateManagedDeviceOwnerType(string id, AadManagedDeviceOwnerType ownerType)
        {
            var device = new ManagedDevice
            {
                ManagedDeviceOwnerType = (ManagedDeviceOwnerType)Enum.Parse(
                    typeof(ManagedDeviceOwnerType),
                    ownerType.ToString())
            };
            
            // The patch body carries only the owner type, so only that property is set in the
            // request.
            Task.Run(() => Client.DeviceManagement.ManagedDevices[id].PatchAsync(device)).Wait();
        }

        /// <summary>
        /// Removes an Autopilot device from Microsoft Intune.
        /// </summary>
        /// <param name="deviceId">The unique identifier of the device to be removed.</param>
        /// <returns>A task representing the asynchronous operation.</returns>
        public async Task DeleteAutopilotDevice(string deviceId)
        {
            // The key is the Autopilot identity's own Id in WindowsAutopilotDeviceIdentities, not
            // an Azure AD device ID.
            await Client.DeviceManagement.WindowsAutopilotDeviceIdentities[deviceId].DeleteAsync();
        }

        /// <summary>
        /// Checks whether an Autopilot device record exists for the given Azure AD device ID.
        /// </summary>
        /// <param name="azureAdDeviceId">The Azure AD device ID to look for.</param>
        /// <returns>True if an Autopilot record exists; false otherwise.</returns>
        public async Task<bool> IsDeviceAutopilotRegistered(string azureAdDeviceId)
        {
            // Null or empty input returns false at once without a Graph request.
            if (string.IsNullOrEmpty(azureAdDeviceId))
                return false;

            var result = await Client.DeviceManagement.WindowsAutopilotDeviceIdentities
                .GetAsync(config =>
                {
                    // Single quotes are doubled to fit an OData string literal: "ab'c" becomes
                    // 'ab''c' in the filter.
                    config.QueryParameters.Filter = $"azureActiveDirectoryDeviceId eq '{azureAdDeviceId.Replace("'", "''")}'";
                    // One match is enough to prove a record exists, so only one is requested.
                    config.QueryParameters.Top = 1;
                });

            // A null response or an empty Value both count as not registered.
            return result?.Value != null && result.Value.Any();
        }

        /// <summary>
        /// Finds the Intune ManagedDevice ID by Azure AD device ID.
        /// </summary>
        /// <param name="azureAdDeviceId">The Azure AD device ID to look for.</param>
        /// <returns>The Intune ManagedDevice ID, or null if not found.</returns>
        public async Task<string> FindManagedDeviceIdByAzureAdDeviceId(string azureAdDeviceId)
        {
            // Null or empty input returns null without a Graph request.
            if (string.IsNullOrEmpty(azureAdDeviceId))
                return null;

            var result = await Client.DeviceManagement.ManagedDevices
                .GetAsync(config =>
                {
                    // The same OData quote doubling applies, here filtering managed devices on
                    // azureADDeviceId.
                    config.QueryParameters.Filter = $"azureADDeviceId eq '{azureAdDeviceId.Replace("'", "''")}'";
                    config.QueryParameters.Top = 1;
                });

            // Only the first match is read; null comes back when there is no match or the response
            // is empty.
            return result?.Value?.FirstOrDefault()?.Id;
        }
        #endregion
    }
}
