/*
 * Exposes Exchange Online and Microsoft Online provider operations as HTTP POST actions on this
 * controller: dynamic distribution groups, mailbox permissions and protection data, Entra devices,
 * Intune managed devices, Autopilot, device groups, Intune profiles, Windows update rings, device
 * registration and Entra role assignments and eligibilities. Every action hands its bound
 * arguments straight to the `Provider` member and returns whatever comes back, with no validation,
 * caching or state of its own. Exchange actions take `ExchangeOnlineCredentials` and first cast
 * `Provider` to `IExchangeOnlineServer`. The other actions take `OrganizationO365Settings` and
 * call `Provider` directly. Any exception thrown by the provider or by a failed cast reaches the
 * ASP.NET Core pipeline unhandled.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;

namespace TalleRex.Core.Server.Controllers.Providers
{
    public partial class MicrosoftOnlineServicesController : ApiControllerBase
    {
        /// <summary>
        /// Removes the dynamic distribution group named by `identity` and returns the provider's
        /// boolean result unchanged. The get and update pairs that follow work the same way for
        /// mail tips, delivery management, delegation, message approval and email options: each
        /// getter returns a model and each update sends that model back.
        /// </summary>
        [HttpPost]
        public bool RemoveExchangeOnlineDynamicDistributionGroup(ExchangeOnlineCredentials credentials, string identity)
        {
            // The explicit cast is a plain reference cast, so if `Provider` does not implement
            // `IExchangeOnlineServer` the call throws `InvalidCastException` before any Exchange
            // work starts. Every Exchange action in this class relies on the same cast.
            return ((IExchangeOnlineServer)Provider).RemoveExchangeOnlineDynamicDistributionGroup(credentials, identity);
        }

        [HttpPost]
        public ExchangeOnlineDynamicDistributionGroupMailTip GetDynamicDistributionGroupMailTip(ExchangeOnlineCredentials credentials, string identity)
        {
            return ((IExchangeOnlineServer)Provider).GetDynamicDistributionGroupMailTip(credentials, identity);
        }

        [HttpPost]
        public bool UpdateDynamicDistributionGroupMailTip(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupMailTip group)
        {
            return ((IExchangeOnlineServer)Provider).UpdateDynamicDistributionGroupMailTip(credentials, group);
        }

        [HttpPost]
        public ExchangeOnlineDynamicDistributionGroupDeliveryManagement GetDynamicDistributionGroupDeliveryManagement(ExchangeOnlineCredentials credentials, string identity)
        {
            return ((IExchangeOnlineServer)Provider).GetDynamicDistributionGroupDeliveryManagement(credentials, identity);
        }

        [HttpPost]
        public bool UpdateDynamicDistributionGroupDeliveryManagement(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupDeliveryManagement group)
        {
            return ((IExchangeOnlineServer)Provider).UpdateDynamicDistributionGroupDeliveryManagement(credentials, group);
        }

        [HttpPost]
        public ExchangeOnlineDynamicDistributionGroupDelegation GetDynamicDistributionGroupDelegation(ExchangeOnlineCredentials credentials, string identity)
        {
            return ((IExchangeOnlineServer)Provider).GetDynamicDistributionGroupDelegation(credentials, identity);
        }

        /// <summary>
        /// Returns the provider's recipient list as is; the shape and content of the list come
        /// entirely from the provider.
        /// </summary>
        [HttpPost]
        public List<DynamicDistributionGroupRecipient> GetDynamicDistributionGroupRecipients(ExchangeOnlineCredentials credentials, string identity)
        {
            return ((IExchangeOnlineServer)Provider).GetDynamicDistributionGroupRecipients(credentials, identity);
        }

        [HttpPost]
        public bool UpdateDynamicDistributionGroupDelegation(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupDelegation group)
        {
            return ((IExchangeOnlineServer)Provider).UpdateDynamicDistributionGroupDelegation(credentials, group);
        }

        [HttpPost]
        public ExchangeOnlineDynamicDistributionGroupMessageApproval GetDynamicDistributionGroupMessageApproval(ExchangeOnlineCredentials credentials, string identity)
        {
            return ((IExchangeOnlineServer)Provider).GetDynamicDistributionGroupMessageApproval(credentials, identity);
        }

        [HttpPost]
        public bool UpdateDynamicDistributionGroupMessageApproval(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupMessageApproval group)
        {
            return ((IExchangeOnlineServer)Provider).UpdateDynamicDistributionGroupMessageApproval(credentials, group);
        }

        [HttpPost]
        public ExchangeOnlineDynamicDistributionGroupEmailOptions GetDynamicDistributionGroupEmailOptions(ExchangeOnlineCredentials credentials, string identity)
        {
            return ((IExchangeOnlineServer)Provider).GetDynamicDistributionGroupEmailOptions(credentials, identity);
        }

        [HttpPost]
        public bool UpdateDynamicDistributionGroupEmailOptions(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupEmailOptions group)
        {
            return ((IExchangeOnlineServer)Provider).UpdateDynamicDistributionGroupEmailOptions(credentials, group);
        }

        /// <summary>
        /// Lists Entra devices for the tenant described by `o365Setting`; the array is serialized
        /// as the response body without filtering.
        /// </summary>
        [HttpPost]
        public AadDevice[] GetAllDevices(OrganizationO365Settings o365Setting)
        {
            return Provider.GetAllDevices(o365Setting);
        }

        /// <summary>
        /// A `void` action sends an empty success response once the provider returns, so callers
        /// learn of a failure only through an exception.
        /// </summary>
        [HttpPost]
        public void UpdateManagedDeviceOwnerType(OrganizationO365Settings settings, string id, AadManagedDeviceOwnerType ownerType)
        {
            Provider.UpdateManagedDeviceOwnerType(settings, id, ownerType);
        }

        [HttpPost]
        public AadManagedDevice[] GetAllManagedDevices(OrganizationO365Settings settings)
        {
            return Provider.GetAllManagedDevices(settings);
        }

        [HttpPost]
        public ManagedDeviceInfo[] GetManagedDevices(OrganizationO365Settings settings)
        {
            return Provider.GetManagedDevices(settings);
        }

        /// <summary>
        /// Awaits the provider task so that the HTTP response is not sent until the deletion has
        /// finished or thrown; both `deviceId` and `objectId` go to the provider unchanged.
        /// </summary>
        [HttpPost]
        public async Task DeleteManagedDevice(OrganizationO365Settings settings, string deviceId, string objectId)
        {
            await Provider.DeleteManagedDevice(settings, deviceId, objectId);
        }

        /// <summary>
        /// Unlike `DeleteManagedDevice`, this takes only the Entra device id and leaves it to the
        /// provider to find the Intune record.
        /// </summary>
        [HttpPost]
        public async Task DeleteIntuneManagedDevice(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            await Provider.DeleteIntuneManagedDevice(settings, azureAdDeviceId);
        }

        /// <summary>
        /// Awaits the provider and returns its boolean unchanged; the local variable only holds the
        /// awaited value.
        /// </summary>
        [HttpPost]
        public async Task<bool> OffboardMdeDevice(OrganizationO365Settings o365Settings, string aadDeviceId)
        {
            var response = await Provider.OffboardMdeDevice(o365Settings, aadDeviceId);

            return response;
        }

        [HttpPost]
        public async Task DeleteAutopilotDevice(OrganizationO365Settings settings, string deviceId)
        {
            await Provider.DeleteAutopilotDevice(settings, deviceId);
        }

        /// <summary>
        /// The local named `task` holds the awaited `bool`, not a `Task`. The same pattern appears
        /// in the other async lookups in this class.
        /// </summary>
        [HttpPost]
        public async Task<bool> IsDeviceAutopilotRegistered(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            var task = await Provider.IsDeviceAutopilotRegistered(settings, azureAdDeviceId);

            return task;
        }

        /// <summary>
        /// Returns the awaited existence check for the given Entra device id without changing it.
        /// </summary>
        [HttpPost]
        public async Task<bool> IsAzureAdDeviceExists(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            var task = await Provider.IsAzureAdDeviceExists(settings, azureAdDeviceId);

            return task;
        }

        /// <summary>
        /// The three Autopilot imported-device actions list, add and fetch by id;
        /// `AddAutopilotImportedDevice` returns the object produced by the provider rather than
        /// echoing the input.
        /// </summary>
        [HttpPost]
        public AutopilotImportedDevice[] GetAutopilotImportedDevices(OrganizationO365Settings settings)
        {
            return Provider.GetAutopilotImportedDevices(settings);
        }

        [HttpPost]
        public AutopilotImportedDevice AddAutopilotImportedDevice(OrganizationO365Settings settings, AutopilotImportedDevice device)
        {
            return Provider.AddAutopilotImportedDevice(settings, device);
        }

        [HttpPost]
        public AutopilotImportedDevice GetAutopilotImportedDevice(OrganizationO365Settings settings, string id)
        {
            return Provider.GetAutopilotImportedDevice(settings, id);
        }

        /// <summary>
        /// Returns the managed device id that the provider finds for an Entra device id. What comes
        /// back when there is no match is decided by the provider, so callers should check for it
        /// before passing the value to the primary-user actions below.
        /// </summary>
        [HttpPost]
        public async Task<string> FindManagedDeviceIdByAzureAdDeviceId(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            var task = await Provider.FindManagedDeviceIdByAzureAdDeviceId(settings, azureAdDeviceId);

            return task;
        }

        /// <summary>
        /// Takes the managed device id, not the Entra device id;
        /// `FindManagedDeviceIdByAzureAdDeviceId` can supply it.
        /// </summary>
        [HttpPost]
        public async Task SetManagedDevicePrimaryUser(OrganizationO365Settings settings, string managedDeviceId, string azureObjectId)
        {
            await Provider.SetManagedDevicePrimaryUser(settings, managedDeviceId, azureObjectId);
        }

        [HttpPost]
        public async Task<ManagedDevicePrimaryUser> GetManagedDevicePrimaryUser(OrganizationO365Settings settings, string managedDeviceId)
        {
            var task = await Provider.GetManagedDevicePrimaryUser(settings, managedDeviceId);

            return task;
        }

        /// <summary>
        /// Passes the whole `devicesIds` array for the named group and returns the provider's
        /// `DeviceGroupOperationResult`; whether this replaces or adds to the membership is decided
        /// by the provider.
        /// </summary>
        [HttpPost]
        public DeviceGroupOperationResult SetGroupDevices(OrganizationO365Settings settings, string groupName, string[] devicesIds)
        {
            return Provider.SetGroupDevices(settings, groupName, devicesIds);
        }

        /// <summary>
        /// Returns the device ids the provider reports for the named group.
        /// </summary>
        [HttpPost]
        public List<string> GetGroupDevicesIds(OrganizationO365Settings settings, string groupName)
        {
            return Provider.GetGroupDevicesIds(settings, groupName);
        }

        /// <summary>
        /// Adding and removing single devices locate the group by name, while `RenameGroupById`
        /// below locates it by id.
        /// </summary>
        [HttpPost]
        public void AddDeviceToGroup(OrganizationO365Settings settings, string groupName, string deviceId)
        {
            Provider.AddDeviceToGroup(settings, groupName, deviceId);
        }

        [HttpPost]
        public void RemoveDeviceFromGroup(OrganizationO365Settings settings, string groupName, string deviceId)
        {
            Provider.RemoveDeviceFromGroup(settings, groupName, deviceId);
        }

        /// <summary>
        /// The action name differs from the provider method: this calls `Provider.RenameGroup`, so
        /// searching for `RenameDevicesGroup` on the provider finds nothing.
        /// </summary>
        [HttpPost]
        public void RenameDevicesGroup(OrganizationO365Settings settings, string oldGroupName, string newGroupName)
        {
            Provider.RenameGroup(settings, oldGroupName, newGroupName);
        }

        /// <summary>
        /// Same rename as above, but the group is found by `groupId` instead of by its current
        /// name.
        /// </summary>
        [HttpPost]
        public void RenameGroupById(OrganizationO365Settings settings, string groupId, string newGroupName)
        {
            Provider.RenameGroupById(settings, groupId, newGroupName);
        }

        /// <summary>
        /// Returns the configuration setting definitions the provider exposes for building device
        /// profiles.
        /// </summary>
        [HttpPost]
        public IntuneConfigurationSettingDefinition[] GetDeviceConfigurationSettingsDefinitions(OrganizationO365Settings settings)
        {
            return Provider.GetDeviceConfigurationSettingsDefinitions(settings);
        }

        /// <summary>
        /// Hands the whole `IntuneDevicesProfile` to the provider; later delete, assign and
        /// unassign calls refer to the profile only by `profileName`, so that name is the link
        /// between them.
        /// </summary>
        [HttpPost]
        public void SetIntuneDevicesProfile(OrganizationO365Settings settings, IntuneDevicesProfile profile)
        {
            Provider.SetIntuneDevicesProfile(settings, profile);
        }

        [HttpPost]
        public void DeleteIntuneDevicesProfile(OrganizationO365Settings settings, string profileName)
        {
            Provider.DeleteIntuneDevicesProfile(settings, profileName);
        }

        /// <summary>
        /// Assignment and removal both take a profile name and a group name; the names are not
        /// resolved or checked here.
        /// </summary>
        [HttpPost]
        public void AssignIntuneDevicesProfile(OrganizationO365Settings settings, string profileName, string groupName)
        {
            Provider.AssignIntuneDevicesProfile(settings, profileName, groupName);
        }

        [HttpPost]
        public void RemoveIntuneDevicesProfileAssignment(OrganizationO365Settings settings, string profileName, string groupName)
        {
            Provider.RemoveIntuneDevicesProfileAssignment(settings, profileName, groupName);
        }

        /// <summary>
        /// Lists the device profiles so callers can find the names that the calls above expect.
        /// </summary>
        [HttpPost]
        public IntuneDevicesProfile[] GetIntuneDevicesProfiles(OrganizationO365Settings settings)
        {
            return Provider.GetIntuneDevicesProfiles(settings);
        }
        
        /// <summary>
        /// Calls a separate provider method for full access with automapping, whereas
        /// `AddMailboxPermissionFullAccess` below calls a four-argument method with a fixed
        /// `false`.
        /// </summary>
        [HttpPost]
        public bool AddMailboxPermissionFullAccessWithAutomapping(ExchangeOnlineCredentials credentials, string accessForIdentity, string accessByIdentity)
        {
            return ((IExchangeOnlineServer)Provider).AddMailboxPermissionFullAccessWithAutomapping(credentials, accessForIdentity, accessByIdentity);
        }

        /// <summary>
        /// The fourth argument is always `false` here, so this endpoint never passes `true` for
        /// that parameter.
        /// </summary>
        [HttpPost]
        public bool AddMailboxPermissionFullAccess(ExchangeOnlineCredentials credentials, string accessForIdentity, string accessByIdentity)
        {
            return ((IExchangeOnlineServer)Provider).AddMailboxPermissionFullAccess(credentials, accessForIdentity, accessByIdentity, false);
        }

        /// <summary>
        /// Checks for an existing full-access grant from `accessByIdentity` on `accessForIdentity`
        /// and returns the provider's answer unchanged.
        /// </summary>
        [HttpPost]
        public bool IsMailboxPermissionFullAccessExist(ExchangeOnlineCredentials credentials, string accessForIdentity, string accessByIdentity)
        {
            return ((IExchangeOnlineServer)Provider).IsMailboxPermissionFullAccessExist(credentials, accessForIdentity, accessByIdentity);
        }

        /// <summary>
        /// The compliance profile actions follow the device profile pattern: set with the full
        /// object, then assign, unassign or delete by profile name and group name.
        /// </summary>
        [HttpPost]
        public void SetIntuneComplianceProfile(OrganizationO365Settings settings, IntuneComplianceProfile profile)
        {
            Provider.SetIntuneComplianceProfile(settings, profile);
        }

        [HttpPost]
        public void AssignIntuneComplianceProfile(OrganizationO365Settings settings, string profileName, string groupName)
        {
            Provider.AssignIntuneComplianceProfile(settings, profileName, groupName);
        }

        [HttpPost]
        public void RemoveIntuneComplianceProfileAssignment(OrganizationO365Settings settings, string profileName, string groupName)
        {
            Provider.RemoveIntuneComplianceProfileAssignment(settings, profileName, groupName);
        }

        [HttpPost]
        public void DeleteIntuneComplianceProfile(OrganizationO365Settings settings, string profileName)
        {
            Provider.DeleteIntuneComplianceProfile(settings, profileName);
        }

        /// <summary>
        /// Returns the string produced by the provider. Unlike profiles, the assign and delete
        /// calls for rings take ids (`ringId`, `groupId`), so this returned value is presumably the
        /// id to keep.
        /// </summary>
        [HttpPost]
        public string SetWindowsUpdateRing(OrganizationO365Settings settings, WindowsUpdateRing ring)
        {
            return Provider.SetWindowsUpdateRing(settings, ring);
        }

        [HttpPost]
        public void AssignWindowsUpdateRing(OrganizationO365Settings settings, string ringId, string groupId)
        {
            // `groupId` is an id here, not the group name used by the profile assignment actions.
            Provider.AssignWindowsUpdateRing(settings, ringId, groupId);
        }

        [HttpPost]
        public void DeleteWindowsUpdateRing(OrganizationO365Settings settings, string ringId)
        {
            Provider.DeleteWindowsUpdateRing(settings, ringId);
        }

        /// <summary>
        /// Awaits and returns the ring states for one Entra device id, unchanged.
        /// </summary>
        [HttpPost]
        public async Task<DeviceUpdateRingState[]> GetDeviceUpdateRingStates(OrganizationO365Settings settings, string azureAdDeviceId)
        {
            var task = await Provider.GetDeviceUpdateRingStates(settings, azureAdDeviceId);

            return task;
        }

        /// <summary>
        /// Works like `SetWindowsUpdateRing`: the returned string is passed back later as
        /// `profileId` for assignment and deletion.
        /// </summary>
        [HttpPost]
        public string SetWindowsFeatureUpdateProfile(OrganizationO365Settings settings, WindowsFeatureUpdateProfile profile)
        {
            return Provider.SetWindowsFeatureUpdateProfile(settings, profile);
        }

        [HttpPost]
        public void AssignWindowsFeatureUpdateProfile(OrganizationO365Settings settings, string profileId, string groupId)
        {
            Provider.AssignWindowsFeatureUpdateProfile(settings, profileId, groupId);
        }

        [HttpPost]
        public void DeleteWindowsFeatureUpdateProfile(OrganizationO365Settings settings, string profileId)
        {
            Provider.DeleteWindowsFeatureUpdateProfile(settings, profileId);
        }

        /// <summary>
        /// Returns the usage and limit model for the mailbox named by `mailboxName` as the provider
        /// builds it.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineMailboxUsageLimitOnly GetExchangeOnlineMailboxUsageAndLimitOnly(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            return ((IExchangeOnlineServer)Provider).GetExchangeOnlineMailboxUsageAndLimitOnly(credentials, mailboxName);
        }
        
        /// <summary>
        /// The null-conditional `?.ToArray()` turns a null provider result into a null response
        /// instead of throwing, and otherwise copies the items into an array for serialization. The
        /// two actions that follow use the same conversion.
        /// </summary>
        [HttpPost]
        public ExchangeOnlineRMSTemplate[] GetRMSTemplate(ExchangeOnlineCredentials credentials)
        {
            return ((IExchangeOnlineServer)Provider).GetRMSTemplate(credentials)?.ToArray();
        }

        [HttpPost]
        public ExchangeOnlineOMEConfiguration[] GetOMEConfiguration(ExchangeOnlineCredentials credentials)
        {
            return ((IExchangeOnlineServer)Provider).GetOMEConfiguration(credentials)?.ToArray();
        }

        [HttpPost]
        public ExchangeOnlineDataClassification[] GetDataClassification(ExchangeOnlineCredentials credentials)
        {
            return ((IExchangeOnlineServer)Provider).GetDataClassification(credentials)?.ToArray();
        }
        
        /// <summary>
        /// Returns the tenant's device registration policy as the provider reads it.
        /// </summary>
        [HttpPost]
        public DeviceRegistrationServicePolicy GetADDDeviceRegistrationServicePolicy(OrganizationO365Settings o365Setting)
        {
            return Provider.GetADDDeviceRegistrationServicePolicy(o365Setting);
        }
        
        /// <summary>
        /// `quota` is forwarded as is; no range is enforced here, so zero or negative values reach
        /// the provider.
        /// </summary>
        [HttpPost]
        public void SetDeviceRegistrationQuota(OrganizationO365Settings settings,int quota)
        {
            Provider.SetDeviceRegistrationQuota(settings, quota);
        }

        /// <summary>
        /// Looks up members by role object `Guid`; a null provider result becomes null rather than
        /// an empty array because of `?.`.
        /// </summary>
        [HttpPost]
        public MsolRoleMember[] GetAADRoleMembersById(OrganizationO365Settings settings, Guid roleObjectId)
        {
            return Provider.GetAADRoleMembersById(settings, roleObjectId)?.ToArray();
        }

        /// <summary>
        /// Active role assignments for one principal. The `Simple` variant below calls a separate
        /// provider method, unlike the eligibility pair, which shares one method.
        /// </summary>
        [HttpPost]
        public EntraRoleAssignment[] GetRoleAssignmentInstances(OrganizationO365Settings settings, string userPrincipalId)
        {
            return Provider.GetRoleAssignmentInstances(settings, userPrincipalId);
        }

        [HttpPost]
        public EntraRoleAssignment[] GetRoleAssignmentInstancesSimple(OrganizationO365Settings settings, string userPrincipalId)
        {
            return Provider.GetRoleAssignmentInstancesSimple(settings, userPrincipalId);
        }

        /// <summary>
        /// Calls the shared eligibility method with `false`; the `Simple` action below differs only
        /// by passing `true`.
        /// </summary>
        [HttpPost]
        public EntraRoleAssignment[] GetRoleEligibilityInstances(OrganizationO365Settings settings, string userPrincipalId)
        {
            return Provider.GetRoleEligibilityInstances(settings, userPrincipalId, false);
        }
        
        /// <summary>
        /// Same provider method as `GetRoleEligibilityInstances`, with the last argument `true`.
        /// </summary>
        [HttpPost]
        public EntraRoleAssignment[] GetRoleEligibilityInstancesSimple(OrganizationO365Settings settings, string userPrincipalId)
        {
            return Provider.GetRoleEligibilityInstances(settings, userPrincipalId, true);
        }


        /// <summary>
        /// Removes the eligibility that matches a principal and role definition pair; the two ids
        /// are passed unchanged.
        /// </summary>
        [HttpPost]
        public void RemoveRoleEligibility(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId)
        {
            Provider.RemoveRoleEligibility(settings, userPrincipalId, roleDefinitionId);
        }

        /// <summary>
        /// `endDateTime` is nullable while `startDateTime` is required, so a request without an end
        /// value sends null to the provider. The create, activate and update actions below share
        /// this argument shape.
        /// </summary>
        [HttpPost]
        public void CreateRoleEligibility(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            Provider.CreateRoleEligibility(settings, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
        }
        
        [HttpPost]
        public void RemoveRoleAssignment(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId)
        {
            // Removes an active assignment for the principal and role definition pair, unlike
            // `RemoveRoleEligibility`, which targets eligibilities.
            Provider.RemoveRoleAssignment(settings, userPrincipalId, roleDefinitionId);
        }

        /// <summary>
        /// Takes the same principal, role, justification and time window as
        /// `CreateRoleEligibility`, but activates an existing eligibility rather than creating one.
        /// </summary>
        [HttpPost]
        public void ActivateEligibleRoleAssignment(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            Provider.ActivateEligibleRoleAssignment(settings, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
        }

        [HttpPost]
        public DirectoryRole[] GetDirectoryRoleTemplates(OrganizationO365Settings settings)
        {
            // Returns the directory role templates, which are where callers can find the role
            // definitions used by the role actions.
            return Provider.GetDirectoryRoleTemplates(settings);
        }

        [HttpPost]
        public EntraRoleAssignment[] GetExpiredRoleAssignments(OrganizationO365Settings settings, string userPrincipalId)
        {
            // Returns the expired assignments for one principal as the provider reports them.
            return Provider.GetExpiredRoleAssignments(settings, userPrincipalId);
        }

        /// <summary>
        /// Creates an active assignment with an explicit start and an optional end, bypassing
        /// eligibility.
        /// </summary>
        [HttpPost]
        public void CreateRoleAssignment(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            Provider.CreateRoleAssignment(settings, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
        }

        /// <summary>
        /// The date-based update. `UpdateRoleAssignmentWithDuration` below calls a provider
        /// overload of the same name with minutes instead of dates.
        /// </summary>
        [HttpPost]
        public void UpdateRoleAssignment(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            Provider.UpdateRoleAssignment(settings, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
        }

        /// <summary>
        /// Passes `durationInMinutes` to the `int` overload of `UpdateRoleAssignment`; for example
        /// 90 is sent as 90, with no conversion to dates in this action.
        /// </summary>
        [HttpPost]
        public void UpdateRoleAssignmentWithDuration(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, int durationInMinutes)
        {
            Provider.UpdateRoleAssignment(settings, userPrincipalId, roleDefinitionId, justification, durationInMinutes);
        }

        /// <summary>
        /// Same arguments as `UpdateRoleAssignment`, but applied to an eligibility rather than an
        /// active assignment.
        /// </summary>
        [HttpPost]
        public void UpdateRoleEligibility(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            Provider.UpdateRoleEligibility(settings, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime);
        }

        /// <summary>
        /// Takes no start time, only an optional new end, so a null `endDateTime` is passed through
        /// as null.
        /// </summary>
        [HttpPost]
        public void ExtendRoleAssignment(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset? endDateTime)
        {
            Provider.ExtendRoleAssignment(settings, userPrincipalId, roleDefinitionId, justification, endDateTime);
        }

        /// <summary>
        /// Returns the Enterprise State Roaming model as the provider builds it; nothing is changed
        /// here.
        /// </summary>
        [HttpPost]
        public EnterpriseStateRoaming GetEnterpriseStateRoamingModel(OrganizationO365Settings settings)
        {
            return Provider.GetEnterpriseStateRoamingModel(settings);
        }
    }
}
