using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using DomainDnsRecord = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi.DomainDnsRecord;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces
{
    /// <summary>
    /// Microsoft Graph client of a tenant (the members of MicrosoftGraphApiClient that the provider calls through it).
    /// </summary>
    public interface IGraphApiClient
    {
        void GrantOAuth2PermissionAllPrincipals(string clientServicePrincipalId, string resourceServicePrincipalId, string scope);
        AadDevice[] GetAllDevices();
        ManagedDeviceInfo[] GetManagedDevices();
        AadManagedDevice[] GetAllManagedDevices();
        AutopilotImportedDevice[] GetAutopilotImportedDevices();
        AutopilotImportedDevice GetAutopilotImportedDevice(string id);
        AutopilotImportedDevice AddAutopilotImportedDevice(AutopilotImportedDevice autopilotDevice);
        void UpdateManagedDeviceOwnerType(string id, AadManagedDeviceOwnerType ownerType);
        Task DeleteAutopilotDevice(string deviceId);
        Task<bool> IsDeviceAutopilotRegistered(string azureAdDeviceId);
        Task<string> FindManagedDeviceIdByAzureAdDeviceId(string azureAdDeviceId);
        Task<bool> IsAzureAdDeviceExists(string azureAdDeviceId);
        DeviceGroupOperationResult AddDevicesToGroup(O365Group group, string[] devicesIds, ManagedDeviceInfo[] existingDevices);
        void AddGroupOwner(string groupId, string ownerUserUpn);
        void AddUserToGroup(O365Group group, string upn, string objectId = null);
        void AddUserToGroup(string groupName, string upn, string objectId = null);
        void AddUserToMicrosoft365Group(string groupId, string upn, string objectId, GraphRestApiClientGroups restClient);
        string CreateGroup(string groupName, string description, string mailNickname, bool mailEnabled = false, bool securityEnabled = true);
        string CreateMicrosoft365Group(string displayName, string mailNickname, string description);
        string CreateMicrosoft365Group(string displayName, string mailNickname, string description, bool isPublic);
        O365User CreateUser(OrganizationUser user, bool syncImmutableId, string managerPrincipalName, string managerAzureObjectId, bool passwordNeverExpired = false);
        O365User CreateUserInAAD(string userPrincipalName, string country, bool passwordNeverExpired = false);
        void DeleteGroup(string groupName);
        Task DeleteIntuneManagedDevice(string azureAdDeviceId);
        Task DeleteManagedDevice(string deviceId);
        void DeleteUser(string objectId, string userPrincipalName);
        void DeleteUser(string userPrincipalName);
        OrganizationUser GetADUserFromAADUser(string userPrincipalName, string azureObjectId);
        List<O365Group> GetAllGroups();
        IEnumerable<SpoUser> GetCompanyAdministrators();
        Task<DeviceUpdateRingState[]> GetDeviceUpdateRingStates(string azureAdDeviceId);
        IEnumerable<DomainDnsRecord> GetDomainDnsRecord(string domain);
        O365Group GetGroup(string groupNameOrId);
        O365Group GetGroup(string groupNameOrId, bool? mailEnabled);
        O365Group GetGroupByObjectId(string objectId, string groupName = null);
        IEnumerable<string> GetGroupDevicesIds(string groupName);
        List<string> GetGroupTransitiveMemberIds(string groupNameOrId);
        IEnumerable<O365User> GetGroupUsers(string groupNameOrId);
        Task<List<O365User>> GetGroupUsersAsync(string groupNameOrId);
        List<O365Group> GetGroupsByDisplayName(string displayName);
        Task<ManagedDevicePrimaryUser> GetManagedDevicePrimaryUser(string managedDeviceId);
        O365Group[] GetMicrosoft365Groups();
        O365ServicePrincipal GetServicePrincipal(string appId);
        O365ServicePrincipal GetServicePrincipalByName(string appName);
        O365User GetUser(string userPrincipalName);
        O365User GetUserByObjectId(string objectId, string userPrincipalName = null, string immutableId = null);
        byte[] GetUserThumbnailPhoto(string objectId, string userPrincipalName);
        IEnumerable<IReadOnlyList<O365User>> GetUsersPaged();
        IEnumerable<IReadOnlyList<O365User>> GetUsersPaged(string[] extraUserProperties, string licenseSkuIdForFilter);
        void NewServicePrincipal(string appId);
        DeviceGroupOperationResult RemoveDevicesFromGroup(O365Group group, string[] devicesIds, ManagedDeviceInfo[] existingDevices);
        void RemoveGroupOwner(string groupId, string ownerUserUpn);
        void RemoveUserFromGroup(O365Group group, O365User user);
        void RemoveUserFromGroup(string groupName, string upn, string objectId);
        O365User RestoreDeletedUser(string azureObjectId);
        string SetAadUserLocationAttributes(OrganizationUser adUser, string objectId);
        Collection<string> SetGroupMembers(string groupNameOrId, Collection<ExchangeAccount> newMembers, Collection<ExchangeAccount> oldMembers, GraphRestApiClientGroups restClient);
        Collection<string> SetGroupMembers(string groupNameOrId, Collection<ExchangeAccount> newMembers, Collection<ExchangeAccount> oldMembers, GraphRestApiClientGroups restClient, bool? mailEnabled = null, bool throwOnNotFoundUser = true);
        Task<Collection<string>> SetGroupMembersAsync(string groupNameOrId, Collection<ExchangeAccount> newMembers, Collection<ExchangeAccount> oldMembers, GraphRestApiClientGroups restClient, bool? mailEnabled = null, bool throwOnNotFoundUser = true);
        void SetImmutableId(string userPrincipalName, Guid objectId);
        Task SetManagedDevicePrimaryUser(string managedDeviceId, string azureObjectId);
        void SetUserEnabling(string userPrincipalName, string azureObjectId, bool isEnable);
        void SetUserPassword(string userPrincipalName, string password, string azureObjectId);
        Task UpdateAttributes(OrganizationUser adUser, OrganizationUser orgUser, string objectId, string managerPrincipalName, string managerObjectId, bool syncImmutableId);
        void UpdateMicrosoft365Group(string groupId, string displayName, string mailNickname, string description);
        void UpdateMobilePhone(string userPrincipalName, string objectId, string mobilePhone);
        void UpdateOffice(string userPrincipalName, string objectId, string office);
        void UpdateSecurityGroup(string groupId, string groupName, string description);
        void UpdateUserThumbnailPhoto(string objectId, string userPrincipalName, byte[] photo);
    }
}
