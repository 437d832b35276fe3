using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.RemoteAd;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization;

/// <summary>
/// Implementing IRemoteAdController lets callers use this proxy wherever the controller contract is
/// expected, so every interface member must be matched here by both overloads.
/// </summary>
public class RemoteAdProxy : ProxyBase<IRemoteAdController>, IRemoteAdController
{
    /// <summary>
    /// Both services go only to the base constructor; this class never reads them itself.
    /// </summary>
    public RemoteAdProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// The organization item id is posted as a bare int, not wrapped in an object, so the body is
    /// just the number.
    /// </summary>
    public async Task<DeviceInfoUi[]?> GetAdSyncEnabledDevices(int orgItemId)
    {
        return await Post<DeviceInfoUi[]?>("Organizations/Organization/RemoteAd/GetAdSyncEnabledDevices", orgItemId);
    }

    /// <summary>
    /// Uses the same route string as the overload above; changing one without the other would send
    /// the two overloads to different endpoints.
    /// </summary>
    public async Task<DeviceInfoUi[]?> GetAdSyncEnabledDevices(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceInfoUi[]?>("Organizations/Organization/RemoteAd/GetAdSyncEnabledDevices", orgItemId, cancellationToken, timeout);
    }

    public async Task<DeviceInfoUi[]?> GetRemoteAdDevices(int orgItemId)
    {
        return await Post<DeviceInfoUi[]?>("Organizations/Organization/RemoteAd/GetRemoteAdDevices", orgItemId);
    }

    public async Task<DeviceInfoUi[]?> GetRemoteAdDevices(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeviceInfoUi[]?>("Organizations/Organization/RemoteAd/GetRemoteAdDevices", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// The whole deviceIds array is the body; an empty array is still posted, and nothing here
    /// filters or checks it.
    /// </summary>
    public async Task<RemoteAdUserUi[]?> GetRemoteAdUsers(int[] deviceIds)
    {
        return await Post<RemoteAdUserUi[]?>("Organizations/Organization/RemoteAd/GetRemoteAdUsers", deviceIds);
    }

    public async Task<RemoteAdUserUi[]?> GetRemoteAdUsers(int[] deviceIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RemoteAdUserUi[]?>("Organizations/Organization/RemoteAd/GetRemoteAdUsers", deviceIds, cancellationToken, timeout);
    }

    /// <summary>
    /// The anonymous object takes its property names from the parameter names, so
    /// GetRemoteAdUser(5, 12) posts { deviceId = 5, userId = 12 }, and renaming a parameter renames
    /// the property sent.
    /// </summary>
    public async Task<RemoteAdUserUi?> GetRemoteAdUser(int deviceId, int userId)
    {
        // The two single-user lookups go through PostNullable rather than Post, the only calls in
        // this class that do.
        return await PostNullable<RemoteAdUserUi?>("Organizations/Organization/RemoteAd/GetRemoteAdUser", new { deviceId, userId });
    }

    public async Task<RemoteAdUserUi?> GetRemoteAdUser(int deviceId, int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<RemoteAdUserUi?>("Organizations/Organization/RemoteAd/GetRemoteAdUser", new { deviceId, userId }, cancellationToken, timeout);
    }

    /// <summary>
    /// The manager is posted by principal name string together with the device id, not by a numeric
    /// user id.
    /// </summary>
    public async Task<RemoteAdUserUi?> GetMappedManager(int deviceId, string managerUserPrincipalName)
    {
        return await PostNullable<RemoteAdUserUi?>("Organizations/Organization/RemoteAd/GetMappedManager", new { deviceId, managerUserPrincipalName });
    }

    public async Task<RemoteAdUserUi?> GetMappedManager(int deviceId, string managerUserPrincipalName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<RemoteAdUserUi?>("Organizations/Organization/RemoteAd/GetMappedManager", new { deviceId, managerUserPrincipalName }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the organization item id and account id together in one object; the result type is an
    /// array of remote users.
    /// </summary>
    public async Task<RemoteAdUserUi[]?> GetOrgUserRemoteUsers(int orgItemId, int accountId)
    {
        return await Post<RemoteAdUserUi[]?>("Organizations/Organization/RemoteAd/GetOrgUserRemoteUsers", new { orgItemId, accountId });
    }

    public async Task<RemoteAdUserUi[]?> GetOrgUserRemoteUsers(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RemoteAdUserUi[]?>("Organizations/Organization/RemoteAd/GetOrgUserRemoteUsers", new { orgItemId, accountId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns organization users rather than remote users, though it lives on the same remote AD
    /// route prefix.
    /// </summary>
    public async Task<OrganizationUserUi[]?> GetAccounts(int orgItemId)
    {
        return await Post<OrganizationUserUi[]?>("Organizations/Organization/RemoteAd/GetAccounts", orgItemId);
    }

    public async Task<OrganizationUserUi[]?> GetAccounts(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<OrganizationUserUi[]?>("Organizations/Organization/RemoteAd/GetAccounts", orgItemId, cancellationToken, timeout);
    }

    public async Task<RemoteAdUserUi[]?> GetRemoteAdUsersToImport(int deviceId)
    {
        return await Post<RemoteAdUserUi[]?>("Organizations/Organization/RemoteAd/GetRemoteAdUsersToImport", deviceId);
    }

    public async Task<RemoteAdUserUi[]?> GetRemoteAdUsersToImport(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RemoteAdUserUi[]?>("Organizations/Organization/RemoteAd/GetRemoteAdUsersToImport", deviceId, cancellationToken, timeout);
    }

    /// <summary>
    /// The payload bundles deviceId, the userIds array and the autoMapping flag into one object;
    /// the call returns only a Task, so callers get no result.
    /// </summary>
    public async Task ImportRemoteAdUsers(int deviceId, int[] userIds, bool autoMapping)
    {
        await Post("Organizations/Organization/RemoteAd/ImportRemoteAdUsers", new { deviceId, userIds, autoMapping });
    }

    public async Task ImportRemoteAdUsers(int deviceId, int[] userIds, bool autoMapping, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/RemoteAd/ImportRemoteAdUsers", new { deviceId, userIds, autoMapping }, cancellationToken, timeout);
    }

    /// <summary>
    /// Despite the plural name, this sends a single remoteUserId along with the device id.
    /// </summary>
    public async Task UnmapRemoteAdUsers(int deviceId, int remoteUserId)
    {
        await Post("Organizations/Organization/RemoteAd/UnmapRemoteAdUsers", new { deviceId, remoteUserId });
    }

    public async Task UnmapRemoteAdUsers(int deviceId, int remoteUserId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/RemoteAd/UnmapRemoteAdUsers", new { deviceId, remoteUserId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Three ids travel together: the device, the remote user and the local user it is to be paired
    /// with.
    /// </summary>
    public async Task MapRemoteAdUser(int deviceId, int remoteUserId, int localUserId)
    {
        await Post("Organizations/Organization/RemoteAd/MapRemoteAdUser", new { deviceId, remoteUserId, localUserId });
    }

    public async Task MapRemoteAdUser(int deviceId, int remoteUserId, int localUserId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/RemoteAd/MapRemoteAdUser", new { deviceId, remoteUserId, localUserId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts a device id with an array of user ids; like the other commands it uses the result-less
    /// Post helper.
    /// </summary>
    public async Task DetachRemoteAdUsers(int deviceId, int[] userIds)
    {
        await Post("Organizations/Organization/RemoteAd/DetachRemoteAdUsers", new { deviceId, userIds });
    }

    public async Task DetachRemoteAdUsers(int deviceId, int[] userIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/RemoteAd/DetachRemoteAdUsers", new { deviceId, userIds }, cancellationToken, timeout);
    }

    /// <summary>
    /// Besides the ids, this sends a domainName string and a levelId; all four go in one object
    /// whose property names match these parameters.
    /// </summary>
    public async Task AddNewRemoteUsers(int deviceId, int[] userIds, string domainName, int levelId)
    {
        await Post("Organizations/Organization/RemoteAd/AddNewRemoteUsers", new { deviceId, userIds, domainName, levelId });
    }

    public async Task AddNewRemoteUsers(int deviceId, int[] userIds, string domainName, int levelId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/RemoteAd/AddNewRemoteUsers", new { deviceId, userIds, domainName, levelId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posted through Post with a bool result, so the answer comes back as the body's bool value.
    /// </summary>
    public async Task<bool> AllowEditMappedAccount(int orgItemId, int accountId)
    {
        return await Post<bool>("Organizations/Organization/RemoteAd/AllowEditMappedAccount", new { orgItemId, accountId });
    }

    public async Task<bool> AllowEditMappedAccount(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Organization/RemoteAd/AllowEditMappedAccount", new { orgItemId, accountId }, cancellationToken, timeout);
    }

    /// <summary>
    /// The edit model is sent whole under the property name user, beside deviceId, rather than
    /// being the body by itself.
    /// </summary>
    public async Task UpdateRemoteAdUser(int deviceId, RemoteAdUserEditModelUi user)
    {
        await Post("Organizations/Organization/RemoteAd/UpdateRemoteAdUser", new { deviceId, user });
    }

    public async Task UpdateRemoteAdUser(int deviceId, RemoteAdUserEditModelUi user, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Organization/RemoteAd/UpdateRemoteAdUser", new { deviceId, user }, cancellationToken, timeout);
    }

    /// <summary>
    /// Unlike the other lookups, the declared result here is a non-nullable
    /// RemoteAdUserEditModelUi, read with Post and keyed by device id and account id.
    /// </summary>
    public async Task<RemoteAdUserEditModelUi> GetRemoteAdUserEditModel(int deviceId, int accountId)
    {
        return await Post<RemoteAdUserEditModelUi>("Organizations/Organization/RemoteAd/GetRemoteAdUserEditModel", new { deviceId, accountId });
    }

    /// <summary>
    /// Same route and body as the overload above, with the token and timeout passed on unchanged.
    /// </summary>
    public async Task<RemoteAdUserEditModelUi> GetRemoteAdUserEditModel(int deviceId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RemoteAdUserEditModelUi>("Organizations/Organization/RemoteAd/GetRemoteAdUserEditModel", new { deviceId, accountId }, cancellationToken, timeout);
    }
}
