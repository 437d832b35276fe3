namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.RemoteAd;

    /// <summary>
    /// Actions of the WebPortal server's RemoteAdController, called by the client through its proxy.
    /// </summary>
    public interface IRemoteAdController
    {
        Task<DeviceInfoUi[]?> GetAdSyncEnabledDevices(int orgItemId);

        Task<DeviceInfoUi[]?> GetRemoteAdDevices(int orgItemId);

        Task<RemoteAdUserUi[]?> GetRemoteAdUsers(int[] deviceIds);

        Task<RemoteAdUserUi?> GetRemoteAdUser(int deviceId, int userId);

        Task<RemoteAdUserUi?> GetMappedManager(int deviceId, string managerUserPrincipalName);

        Task<RemoteAdUserUi[]?> GetOrgUserRemoteUsers(int orgItemId, int accountId);

        Task<OrganizationUserUi[]?> GetAccounts(int orgItemId);

        Task<RemoteAdUserUi[]?> GetRemoteAdUsersToImport(int deviceId);

        Task ImportRemoteAdUsers(int deviceId, int[] userIds, bool autoMapping);

        Task UnmapRemoteAdUsers(int deviceId, int remoteUserId);

        Task MapRemoteAdUser(int deviceId, int remoteUserId, int localUserId);

        Task DetachRemoteAdUsers(int deviceId, int[] userIds);

        Task AddNewRemoteUsers(int deviceId, int[] userIds, string domainName, int levelId);

        Task<bool> AllowEditMappedAccount(int orgItemId, int accountId);

        Task UpdateRemoteAdUser(int deviceId, RemoteAdUserEditModelUi user);

        Task<RemoteAdUserEditModelUi> GetRemoteAdUserEditModel(int deviceId, int accountId);
    }
}
