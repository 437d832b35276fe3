/*
 * Exposes device management for one tenant, described by OrganizationO365Settings, on top of
 * separate Graph and Azure REST clients: device listing and deletion, Autopilot registration,
 * primary users, the device registration policy and quota, device group membership, Intune
 * configuration and compliance profiles, update rings and Azure Monitor data collection rules.
 * Every public method builds a fresh client from the settings and the shared TalleRex application
 * client id, secret and HttpClientFactory, then makes one or a few calls on it, so no state is
 * kept between calls. Group-based methods first resolve the group by name through the Graph client
 * and then act on its object id or membership. Device-to-group changes diff the current members
 * against the wanted ids before any write is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Aspose.Email.Clients.Imap;
using CsvHelper;
using CsvHelper.Configuration;
using Microsoft.Graph.Models;
using TalleRex.Base;
using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Constants;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Core.Providers.MicrosoftOnline.ProvisioningPackages;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Exceptions;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Microsoft.Extensions.Caching.Distributed;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.Intune;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using Newtonsoft.Json;
using System.DirectoryServices.AccountManagement;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices
    {
        /// <summary>
        /// Deletes every data collection rule association returned for the resource group, one call
        /// per association. The role assignment runs first so the application principal has the
        /// permissions the deletions need; its failure is only logged there, so the listing and
        /// deletions still run. Any exception from the listing or a deletion is logged and rethrown
        /// after the deletions already made, and the end entry is logged in every case.
        /// </summary>
        public void RemoveDataCollectionRuleAssociations(OrganizationO365Settings o365Settings, string resourceGroupName, string subscriptionId)
        {
            Log.WriteStart($"{AssociateDataCollectionRuleName}");
            try
            {
                var apiClient = GetAzureMonitorClient(o365Settings, subscriptionId);
                AssignMonitoredObjectsContributorRole(o365Settings, subscriptionId);
                var associations = apiClient.GetDataCollectionRuleAssociations(resourceGroupName);
                foreach (var ruleAssociation in associations)
                {
                    apiClient.DeleteAssociation(ruleAssociation.Id, ruleAssociation.Name);
                }
            }
            catch (Exception ex)
            {
                Log.WriteError($"{AssociateDataCollectionRuleName}", ex);
                throw;
            }
            finally
            {
                Log.WriteEnd($"{AssociateDataCollectionRuleName}");
            }
        }

        /// <summary>
        /// Deletes one data collection rule by name within the resource group; errors are logged
        /// and rethrown, and the end of the operation is logged whether or not it failed.
        /// </summary>
        public void RemoveDataCollectionRule(OrganizationO365Settings o365Settings, string ruleName, string resourceGroupName, string subscriptionId)
        {
            Log.WriteStart($"{RemoveDataCollectionRuleName}");
            try
            {
                var apiClient = GetAzureMonitorClient(o365Settings, subscriptionId);
                apiClient.DeleteDataCollectionRule(ruleName, resourceGroupName);
            }
            catch (Exception ex)
            {
                Log.WriteError($"{RemoveDataCollectionRuleName}", ex);
                throw;
            }
            finally
            {
                Log.WriteEnd($"{RemoveDataCollectionRuleName}");
            }
        }

        /// <summary>
        /// Builds an Azure Monitor REST client for the given subscription, taking the tenant domain
        /// name from GetClientParameters and the application credentials from this instance; the
        /// second out value of GetClientParameters is discarded.
        /// </summary>
        private AzureRestApiClientAzureMonitor GetAzureMonitorClient(OrganizationO365Settings o365Settings, string subscriptionId)
        {
            this.GetClientParameters(o365Settings, out var tenantDomainName, out var _);
            var apiClient = new AzureRestApiClientAzureMonitor(tenantDomainName, subscriptionId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
            return apiClient;
        }

        /// <summary>
        /// Grants the TalleRex application's service principal the "Monitored Objects Contributor"
        /// role on the subscription. The principal is looked up by application client id through
        /// Graph, and its ObjectId is passed to the authorization client.
        /// </summary>
        private void AssignMonitoredObjectsContributorRole(OrganizationO365Settings o365Settings, string subscriptionId)
        {
            try
            {
                var graphApiClient = this.GetGraphApiClient(o365Settings);
                var servicePrincipal = graphApiClient.GetServicePrincipal(TalleRexTenantApplicationClientId);
                this.GetClientParameters(o365Settings, out var tenantDomainName, out var _);
                var client = new AzureRestApiInsightsClientAuthorization(tenantDomainName, subscriptionId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                RunWithProcessException(() => client.AssignRoleIfNotExists(servicePrincipal.ObjectId, "Monitored Objects Contributor"));
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(AssignMonitoredObjectsContributorRole), ex);
            }
        }

        public AadDevice[] GetAllDevices(OrganizationO365Settings settings)
        {
            return this.GetGraphApiClient(settings).GetAllDevices();
        }

        public AadManagedDevice[] GetAllManagedDevices(OrganizationO365Settings settings)
        {
            return this.GetGraphApiClient(settings).GetAllManagedDevices();
        }

        public ManagedDeviceInfo[] GetManagedDevices(OrganizationO365Settings settings)
        {
            return this.GetGraphApiClient(settings).GetManagedDevices();
        }

        public AutopilotImportedDevice[] GetAutopilotImportedDevices(OrganizationO365Settings settings)
        {
            return this.GetGraphApiClient(settings).GetAutopilotImportedDevices();
        }

        public AutopilotImportedDevice AddAutopilotImportedDevice(OrganizationO365Settings settings, AutopilotImportedDevice device)
        {
            return this.GetGraphApiClient(settings).AddAutopilotImportedDevice(device);
        }

        public AutopilotImportedDevice GetAutopilotImportedDevice(OrganizationO365Settings settings, string id)
        {
            return this.GetGraphApiClient(settings).GetAutopilotImportedDevice(id);
        }

        public async Task<string> FindManagedDeviceIdByAzureAdDeviceId(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            return await this.GetGraphApiClient(settings).FindManagedDeviceIdByAzureAdDeviceId(azureAdDeviceId);
        }
        
        public async Task SetManagedDevicePrimaryUser(OrganizationO365Settings settings, string managedDeviceId, string azureObjectId)
        {
            await this.GetGraphApiClient(settings).SetManagedDevicePrimaryUser(managedDeviceId, azureObjectId);
        }

        public async Task<ManagedDevicePrimaryUser> GetManagedDevicePrimaryUser(OrganizationO365Settings settings, string managedDeviceId)
        {
            return await this.GetGraphApiClient(settings).GetManagedDevicePrimaryUser(managedDeviceId);
        }

        /// <summary>
        /// Removes both records for a device in order: the Autopilot entry by deviceId first, then
        /// the managed device by objectId. If the Autopilot deletion throws, the managed device
        /// deletion is never attempted.
        /// </summary>
        public async Task DeleteManagedDevice(OrganizationO365Settings settings, string deviceId, string objectId)
        {
            var client = this.GetGraphApiClient(settings);
            await client.DeleteAutopilotDevice(deviceId);
            await client.DeleteManagedDevice(objectId);
        }
        public async Task DeleteIntuneManagedDevice(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            await this.GetGraphApiClient(settings).DeleteIntuneManagedDevice(azureAdDeviceId);
        }

        public async Task DeleteAutopilotDevice(OrganizationO365Settings settings, string deviceId)
        {
            await this.GetGraphApiClient(settings).DeleteAutopilotDevice(deviceId);
        }

        public async Task<bool> IsAzureAdDeviceExists(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            return await this.GetGraphApiClient(settings).IsAzureAdDeviceExists(azureAdDeviceId);
        }

        public async Task<bool> IsDeviceAutopilotRegistered(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            return await this.GetGraphApiClient(settings).IsDeviceAutopilotRegistered(azureAdDeviceId);
        }

        public void UpdateManagedDeviceOwnerType(OrganizationO365Settings settings, string id, AadManagedDeviceOwnerType ownerType)
        {
            this.GetGraphApiClient(settings).UpdateManagedDeviceOwnerType(id, ownerType);
        }

        /// <summary>
        /// Reads the tenant's device registration service policy and maps it into a
        /// DeviceRegistrationServicePolicy. Returns null without calling the service when the
        /// settings carry no TenantId. Any failure, including an unknown membership type from the
        /// parser, is logged and rethrown, so a partly filled policy is never returned.
        /// </summary>
        public DeviceRegistrationServicePolicy GetADDDeviceRegistrationServicePolicy(OrganizationO365Settings settings)
        {
            if (!settings.TenantId.HasValue)
            {
                return null;
            }
            var parsedPolicy = new DeviceRegistrationServicePolicy();
            try
            {
                // The tenant id is passed in the hyphenated "D" format, for example
                // 00000000-0000-0000-0000-000000000000 style with 36 characters.
                var o365Client = new GraphRestApiClientDeviceSettings(settings.TenantId.Value.ToString("D"), this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
                var policy = o365Client.GetDeviceRegistrationServicePolicy();
                var mfaAuthConfiguration =
                    GraphRestApiParsingHelper
                        .ParseEnumToModel<DeviceRegistrationServicePolicyMultiFactorAuthConfiguration>(
                            policy.MultiFactorAuthConfiguration);
                parsedPolicy.AllowedToAzureAdJoin =
                    ParseDeviceRegistrationServicePolicyMembership(policy.AzureAdJoin.AllowedToJoin.OdataType);
                parsedPolicy.AllowedToWorkplaceJoin =
                    ParseDeviceRegistrationServicePolicyMembership(policy.AzureAdRegistration.AllowedToRegister
                        .OdataType);
                // MFA counts as required only when the parsed enum has a value and that value is
                // Enabled; a missing or unparsable value yields false.
                parsedPolicy.RequireMultiFactorAuth = mfaAuthConfiguration.EnumValue.HasValue && mfaAuthConfiguration.EnumValue.Value == DeviceRegistrationServicePolicyMultiFactorAuthConfiguration.Enabled;
                parsedPolicy.MaximumDevicesPerUser = policy.UserDeviceQuota;
                var o365GraphClient = this.GetGraphApiClient(settings);
                // Users and groups are both taken from the Azure AD join section only; the members
                // of the registration section are not read. Each id costs one Graph lookup.
                parsedPolicy.Users = ParseDeviceRegistrationServicePolicyMembershipUsers(o365GraphClient, policy.AzureAdJoin.AllowedToJoin.Users).ToList();
                parsedPolicy.Groups = ParseDeviceRegistrationServicePolicyMembershipGroups(o365GraphClient, policy.AzureAdJoin.AllowedToJoin.Groups).ToList();
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetADDDeviceRegistrationServicePolicy), ex);
                throw;
            }
            return parsedPolicy;
        }

        /// <summary>
        /// Maps the OData type of a join or registration membership to a scope value using
        /// culture-aware, case-insensitive comparison against the three known constants. A null,
        /// empty or whitespace input, or any other type string, throws ArgumentException.
        /// </summary>
        private static DeviceRegistrationServicePolicyScopeEnum ParseDeviceRegistrationServicePolicyMembership(string deviceRegistrationMembershipODataType)
        {
            if (string.IsNullOrWhiteSpace(deviceRegistrationMembershipODataType))
            {
                throw new ArgumentException("DeviceRegistrationMembershipODataType cannot be empty.");
            }

            if (string.Equals(deviceRegistrationMembershipODataType, DeviceRegistrationServicePolicyConstants.DeviceRegistrationMembershipOdataType.None, StringComparison.CurrentCultureIgnoreCase))
            {
                return DeviceRegistrationServicePolicyScopeEnum.None;
            }

            if (string.Equals(deviceRegistrationMembershipODataType, DeviceRegistrationServicePolicyConstants.DeviceRegistrationMembershipOdataType.All, StringComparison.CurrentCultureIgnoreCase))
            {
                return DeviceRegistrationServicePolicyScopeEnum.All;
            }

            if (string.Equals(deviceRegistrationMembershipODataType, DeviceRegistrationServicePolicyConstants.DeviceRegistrationMembershipOdataType.Selected, StringComparison.CurrentCultureIgnoreCase))
            {
                return DeviceRegistrationServicePolicyScopeEnum.Selected;
            }

            throw new ArgumentException("Invalid device registration membership type.");
        }

        /// <summary>
        /// Turns user object ids into display strings by fetching each user through Graph. Users
        /// that come back null are skipped, so the result can be shorter than the input; a null or
        /// empty array gives an empty sequence.
        /// </summary>
        private static IEnumerable<string> ParseDeviceRegistrationServicePolicyMembershipUsers(IGraphApiClient graphClient, Guid[] users)
        { 
            if (users == null || !users.Any())
            {
                return Enumerable.Empty<string>();
            }

            var result = new List<string>();
            foreach (var userObjectId in users)
            {
                var graphUser = graphClient.GetUserByObjectId(userObjectId.ToString());
                if (graphUser != null)
                {
                    // Format is display name directly followed by the UPN in parentheses; null
                    // parts become empty, so a user named Ann with no UPN gives "Ann()".
                    result.Add($"{graphUser.DisplayName ?? string.Empty}({graphUser.UserPrincipalName ?? string.Empty})");
                }
            }

            return result;
        }

        /// <summary>
        /// Same approach as the user variant, but each group is described by its display name and
        /// mail address, and groups Graph does not return are left out.
        /// </summary>
        private static IEnumerable<string> ParseDeviceRegistrationServicePolicyMembershipGroups(IGraphApiClient graphClient, Guid[] groups)
        {
            if (groups == null || !groups.Any())
            {
                return Enumerable.Empty<string>();
            }

            var result = new List<string>();
            foreach (var groupObjectId in groups)
            {
                var graphGroup = graphClient.GetGroupByObjectId(groupObjectId.ToString());
                if (graphGroup != null)
                {
                    result.Add($"{graphGroup.DisplayName ?? string.Empty}({graphGroup.Mail ?? string.Empty})");
                }
            }

            return result;
        }
        
        /// <summary>
        /// Updates the per-user device quota in the tenant's registration policy. Without a
        /// TenantId the call silently does nothing.
        /// </summary>
        public void SetDeviceRegistrationQuota(OrganizationO365Settings settings, int quota)
        {
            if (!settings.TenantId.HasValue)
            {
                return;
            }

            try
            {
                var o365Client = new GraphRestApiClientDeviceSettings(settings.TenantId.Value.ToString("D"), this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
                o365Client.UpdateDeviceRegistrationServicePolicy(quota);
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(SetDeviceRegistrationQuota), ex);
                // An AggregateException is flattened and its first inner exception is handed on;
                // any other exception is passed as is, to be turned into a business error or
                // rethrown.
                BusinessErrorExceptionHelper.ThrowBusinessErrorExceptionOrRethrow((ex as AggregateException)?.Flatten().InnerException ?? ex);
            }
        }

        /// <summary>
        /// Returns the ids of the devices in the named group, or an empty list when the group does
        /// not exist, so callers never get null.
        /// </summary>
        public List<string> GetGroupDevicesIds(OrganizationO365Settings settings, string groupName)
        {
            var client = this.GetGraphApiClient(settings);
            var group = client.GetGroup(groupName);
            if (group == null)
            {
                return new List<string>();
            }

            return client.GetGroupDevicesIds(groupName).ToList();
        }

        /// <summary>
        /// Makes the group's device membership equal to devicesIds by computing the difference with
        /// the current members. Example: members A and B with wanted B and C remove A and add C,
        /// while B is left untouched. The group is created when missing unless groupName is a Guid.
        /// The result combines group name and id from the add step with the successes and
        /// per-device errors of both steps.
        /// </summary>
        public DeviceGroupOperationResult SetGroupDevices(OrganizationO365Settings settings, string groupName, string[] devicesIds)
        {
            var client = GetGraphApiClient(settings);
            var group = client.GetGroup(groupName);
            
            if (group == null)
            {
                // If group name is already an object id guid and that group no longer exists, we must fail hard
                // instead of silently creating a new group named by the guid (a guid-named group is not what the
                // caller asked for and the customer's GroupTag.FriendlyName would never change).
                if (Guid.TryParse(groupName, out _))
                {
                    throw new InvalidOperationException(
                        $"Devices group '{groupName}' no longer exists in Entra. It was addressed by object id, so it is not re-created here.");
                }

                // After creation the group is fetched again by name to get the object the add and
                // remove calls need; if that lookup still returns null, the check below throws.
                client.CreateGroup(groupName, groupName, groupName, false, true);
                group = client.GetGroup(groupName);
            }

            if (group == null)
            {
                throw new InvalidOperationException($"Group '{groupName}' could not be found or created.");
            }

            var members = client.GetGroupDevicesIds(groupName).ToArray();
            // Id matching is exact string equality, so ids that differ only in case count as
            // different devices.
            var devicesIdsToRemove = members.Where(x => !devicesIds.Contains(x)).ToArray();
            var devicesIdsToAdd = devicesIds.Where(d => members.All(x => x != d)).ToArray();
            // The full managed device list is fetched only when there is something to add or
            // remove; when membership already matches, an empty array is passed and both calls get
            // empty id lists.
            var needDevicesFromGraph = devicesIdsToRemove.Length > 0 || devicesIdsToAdd.Length > 0;
            var graphDeviceInfos = needDevicesFromGraph ? client.GetManagedDevices() : Array.Empty<ManagedDeviceInfo>();
            var removeDeviceResult = client.RemoveDevicesFromGroup(group, devicesIdsToRemove, graphDeviceInfos);
            var addDeviceResult = client.AddDevicesToGroup(group, devicesIdsToAdd, graphDeviceInfos);
            return new DeviceGroupOperationResult(
                addDeviceResult.GroupName,
                addDeviceResult.GroupId,
                addDeviceResult.SucceededDeviceIds,
                addDeviceResult.Errors.ToDictionary(e => e.Key, e => e.Value),
                removeDeviceResult.SucceededDeviceIds,
                removeDeviceResult.Errors.ToDictionary(e => e.Key, e => e.Value));
        }

        /// <summary>
        /// Adds one device to an existing group, doing nothing when it is already a member. A
        /// missing group throws. A failed add throws with the error message the client stored under
        /// this device id.
        /// </summary>
        public void AddDeviceToGroup(OrganizationO365Settings settings, string groupName, string deviceId)
        {
            var client = this.GetGraphApiClient(settings);
            var group = client.GetGroup(groupName);
            
            if (group == null)
            {
                throw new InvalidOperationException($"Can't find group '{groupName}'");
            }
            
            var members = client.GetGroupDevicesIds(groupName).ToArray();
            if (members.Any(x => x == deviceId))
            {
                return;
            }
            
            var graphDeviceInfos = client.GetManagedDevices();
            var addDeviceResult = client.AddDevicesToGroup(group, [deviceId], graphDeviceInfos);
            if (addDeviceResult.HasErrors)
            {
                throw new InvalidOperationException(addDeviceResult.Errors[deviceId]);
            }
        }

        /// <summary>
        /// Removes one device from a group; a missing group or a device that is not a member
        /// returns quietly, so repeated calls are harmless. A failed removal throws with the error
        /// stored under this device id.
        /// </summary>
        public void RemoveDeviceFromGroup(OrganizationO365Settings settings, string groupName, string deviceId)
        {
            var client = this.GetGraphApiClient(settings);
            var group = client.GetGroup(groupName);
            
            if (group == null)
            {
                // No group means we can't remove it
                return;
            }
            
            var members = client.GetGroupDevicesIds(groupName).ToArray();
            if (members.All(x => x != deviceId))
            {
                return;
            }
            
            var graphDeviceInfos = client.GetManagedDevices();
            var removeDeviceResult = client.RemoveDevicesFromGroup(group, [deviceId], graphDeviceInfos);
            if (removeDeviceResult.HasErrors)
            {
                throw new InvalidOperationException(removeDeviceResult.Errors[deviceId]);
            }
        }

        /// <summary>
        /// Each Intune method builds its own policies client from the tenant id in "D" format and
        /// the application credentials; nothing is shared or cached between these calls.
        /// </summary>
        public IntuneConfigurationSettingDefinition[] GetDeviceConfigurationSettingsDefinitions(OrganizationO365Settings settings)
        {
            var policiesClient = new GraphRestApiClientDeviceConfigurationPolicies((settings.TenantId ?? Guid.NewGuid()).ToString("D"), this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            return policiesClient.GetDeviceConfigurationSettingsDefinitions();
        }
        
        public void SetIntuneDevicesProfile(OrganizationO365Settings settings, IntuneDevicesProfile profile)
        {
            var policiesClient = new GraphRestApiClientDeviceConfigurationPolicies((settings.TenantId ?? Guid.NewGuid()).ToString("D"), this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            policiesClient.SetIntuneDevicesProfile(profile);
        }

        public void DeleteIntuneDevicesProfile(OrganizationO365Settings settings, string profileName)
        {
            var policiesClient = new GraphRestApiClientDeviceConfigurationPolicies((settings.TenantId ?? Guid.NewGuid()).ToString("D"), this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            policiesClient.DeleteIntuneDevicesProfile(profileName);
        }

        /// <summary>
        /// Assigns the named configuration profile to the group's object id. When the group name
        /// does not resolve, nothing is assigned and no error is raised.
        /// </summary>
        public void AssignIntuneDevicesProfile(OrganizationO365Settings settings, string profileName, string groupName)
        {
            var policiesClient = new GraphRestApiClientDeviceConfigurationPolicies((settings.TenantId ?? Guid.NewGuid()).ToString("D"), this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            var graphApiClient = GetGraphApiClient(settings);
            var group = graphApiClient.GetGroup(groupName);
            if (group != null)
            {
                policiesClient.AssignIntuneDevicesProfile(profileName, group.ObjectId);
            }
        }

        /// <summary>
        /// Removes the profile's assignment from the group's object id; an unknown group name makes
        /// the call a silent no-op.
        /// </summary>
        public void RemoveIntuneDevicesProfileAssignment(OrganizationO365Settings settings, string profileName, string groupName)
        {
            var policiesClient = new GraphRestApiClientDeviceConfigurationPolicies((settings.TenantId ?? Guid.NewGuid()).ToString("D"), this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            var graphApiClient = GetGraphApiClient(settings);
            var group = graphApiClient.GetGroup(groupName);
            if (group != null)
            {
                policiesClient.RemoveIntuneDevicesProfileAssignment(profileName, group.ObjectId);
            }   
        }
        
        public IntuneDevicesProfile[] GetIntuneDevicesProfiles(OrganizationO365Settings settings)
        {
            var intuneClient = new GraphRestApiClientDeviceConfigurationPolicies((settings.TenantId ?? Guid.NewGuid()).ToString("D"), this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            return intuneClient.GetIntuneDevicesProfiles(true);
        }
        
        /// <summary>
        /// Creates or updates a compliance profile through a compliance profiles client built from
        /// the tenant id and the application credentials.
        /// </summary>
        public void SetIntuneComplianceProfile(OrganizationO365Settings settings, IntuneComplianceProfile profile)
        {
            var complianceProfilesClient = new GraphRestApiClientComplianceProfiles((settings.TenantId ?? Guid.NewGuid()).ToString("D"), this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            complianceProfilesClient.SetIntuneComplianceProfile(profile);
        }

        /// <summary>
        /// Assigns the compliance profile to the group found by name; as with configuration
        /// profiles, an unknown group skips the assignment without an error.
        /// </summary>
        public void AssignIntuneComplianceProfile(OrganizationO365Settings settings, string profileName, string groupName)
        {
            var complianceProfilesClient = new GraphRestApiClientComplianceProfiles((settings.TenantId ?? Guid.NewGuid()).ToString("D"), this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            var graphApiClient = GetGraphApiClient(settings);
            var group = graphApiClient.GetGroup(groupName);
            if (group != null)
            {
                complianceProfilesClient.AssignIntuneComplianceProfile(profileName, group.ObjectId);
            }       
        }

        /// <summary>
        /// Removes the compliance profile's assignment from the group's object id, doing nothing
        /// when the group name does not resolve.
        /// </summary>
        public void RemoveIntuneComplianceProfileAssignment(OrganizationO365Settings settings, string profileName, string groupName)
        {
            var complianceProfilesClient = new GraphRestApiClientComplianceProfiles((settings.TenantId ?? Guid.NewGuid()).ToString("D"), this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            var graphApiClient = GetGraphApiClient(settings);
            var group = graphApiClient.GetGroup(groupName);
            if (group != null)
            {
                complianceProfilesClient.RemoveIntuneComplianceProfileAssignment(profileName, group.ObjectId);
            }           
        }
        
        /// <summary>
        /// Deletes the compliance profile by name; the group lookup used by the assignment methods
        /// is not involved.
        /// </summary>
        public void DeleteIntuneComplianceProfile(OrganizationO365Settings settings, string profileName)
        {
            var complianceProfilesClient = new GraphRestApiClientComplianceProfiles((settings.TenantId ?? Guid.NewGuid()).ToString("D"), this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            complianceProfilesClient.DeleteIntuneComplianceProfile(profileName);
        }
        
        /// <summary>
        /// Sends the update ring through the update rings client and returns the string that client
        /// returns.
        /// </summary>
        public string SetWindowsUpdateRing(OrganizationO365Settings settings, WindowsUpdateRing ring)
        {
            var updateRingsClient = new GraphRestApiClientWindowsUpdateRings((settings.TenantId ?? Guid.NewGuid()).ToString("D"), this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
            return updateRingsClient.SetWindowsUpdateRing(ring);
        }
    }
}
