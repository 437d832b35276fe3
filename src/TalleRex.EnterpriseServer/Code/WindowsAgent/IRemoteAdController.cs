using TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// Remote AD: the Active Directory users that agent devices acting as domain controllers report, and their mapping to organization users.
/// </summary>
public interface IRemoteAdController
{
    bool IsRemoteAdUser(int accountId);

    bool AnyMappedRemoteAdUser(int deviceId);

    RemoteAdUsersPaged GetRemoteAdUsersPaged(int deviceId, bool isImported, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool withInfo);

    RemoteAdUser GetRemoteAdUser(int deviceId, int userId);

    void UpdateRemoteAdUsers(int deviceId, List<OrganizationUser> users);

    void SetDeviceRemoteAd(int deviceId, bool isEnabled);

    void ImportRemoteAdUsers(int deviceId, List<int> userIds, bool autoMapping);

    void DetachRemoteAdUsers(int deviceId, List<int> userIds);

    void AddNewRemoteUsers(int deviceId, List<int> userIds, string domainName, int levelId);

    void MapRemoteAdUsers(int deviceId, int remoteUserId, int localUserId);

    void UpdateRemoteAdUser(int deviceId, RemoteAdUserEditModel user);

    RemoteAdUserEditModel GetRemoteAdUserEditModel(int deviceId, int accountId);

    void UnmapRemoteAdUsers(int deviceId, int remoteUserId);

    List<RemoteAdUser> GetOrgUserRemoteUsers(int itemId, int orgUserId);

    bool AnyRemoteAdDevice(int orgItemId);
}
