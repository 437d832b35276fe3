/*
 * Client-side implementation of the notification-group controller interface that turns each
 * interface call into a POST to a matching Account/NotificationGroups route through the inherited
 * ProxyBase helpers. Every operation comes as a pair: the short overload passes null for both
 * cancellation token and timeout, while the long one forwards the caller's values, so both
 * overloads reach the same route with the same payload. A single id is sent as the raw body, and
 * several arguments are wrapped in an anonymous object whose member names come from the parameter
 * names. The class keeps no state of its own, and the base class does all HTTP work.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account;

/// <summary>
/// Synchronize NotificationGroupsController with proxy NotificationGroupsProxy
/// </summary>
public class NotificationGroupsProxy : ProxyBase<INotificationGroupsController>, INotificationGroupsController
{
    /// <summary>
    /// Holds no fields of its own; the client factory and the navigation manager are handed
    /// straight to ProxyBase, which performs the requests.
    /// </summary>
    public NotificationGroupsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

    /// <inheritdoc />
    public async Task<TablePagedDataUi<NotificationGroupUi>> GetAllNotificationGroups(int? userId, bool includeGlobal)
    {
        // The compiler does not check route strings against the controller, so a typo here only
        // shows up at run time; the anonymous object gets members named userId and includeGlobal,
        // so renaming the parameters also renames the payload members.
        return await Post<TablePagedDataUi<NotificationGroupUi>>("Account/NotificationGroups/GetAllNotificationGroups", new { userId, includeGlobal }, null, null);
    }

    /// <inheritdoc />
    public async Task<TablePagedDataUi<NotificationGroupUi>> GetAllNotificationGroups(int? userId, bool includeGlobal, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // Same route and payload as the short overload; only the caller's token and timeout are
        // added, and a null for either is passed on unchanged.
        return await Post<TablePagedDataUi<NotificationGroupUi>>("Account/NotificationGroups/GetAllNotificationGroups", new { userId, includeGlobal }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<TablePagedDataUi<NotificationGroupUi>> GetAllNotificationGroupsForSending(int? userId, bool includeGlobal)
    {
        // Uses a separate ForSending route with the same userId and includeGlobal payload as
        // GetAllNotificationGroups, so the two must be changed together if that payload shape
        // changes.
        return await Post<TablePagedDataUi<NotificationGroupUi>>("Account/NotificationGroups/GetAllNotificationGroupsForSending", new { userId, includeGlobal }, null, null);
    }

    /// <inheritdoc />
    public async Task<TablePagedDataUi<NotificationGroupUi>> GetAllNotificationGroupsForSending(int? userId, bool includeGlobal, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<NotificationGroupUi>>("Account/NotificationGroups/GetAllNotificationGroupsForSending", new { userId, includeGlobal }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<TablePagedDataUi<NotificationGroupUi>> GetNotificationGroups(int? userId, TableSearchPagedFilter filter)
    {
        // The filter is nested inside the payload as a member named filter rather than sent as the
        // whole body, so the server gets the user id and the paging filter together.
        return await Post<TablePagedDataUi<NotificationGroupUi>>("Account/NotificationGroups/GetNotificationGroups", new { userId, filter }, null, null);
    }

    /// <inheritdoc />
    public async Task<TablePagedDataUi<NotificationGroupUi>> GetNotificationGroups(int? userId, TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<NotificationGroupUi>>("Account/NotificationGroups/GetNotificationGroups", new { userId, filter }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<NotificationGroupUi> GetNotificationGroup(int groupId)
    {
        // The only request in this class made through PostNullable instead of Post; the group id
        // alone is the body, and how an empty response becomes a result is decided by the base
        // class.
        return await PostNullable<NotificationGroupUi>("Account/NotificationGroups/GetNotificationGroup", groupId, null, null);
    }

    /// <inheritdoc />
    public async Task<NotificationGroupUi> GetNotificationGroup(int groupId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<NotificationGroupUi>("Account/NotificationGroups/GetNotificationGroup", groupId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task AddNotificationGroup(NotificationGroupUi group)
    {
        // Write calls use the non-generic Post, so no response body is read back here; the whole
        // group object is the payload.
        await Post("Account/NotificationGroups/AddNotificationGroup", group, null, null);
    }

    /// <inheritdoc />
    public async Task AddNotificationGroup(NotificationGroupUi group, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Account/NotificationGroups/AddNotificationGroup", group, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task UpdateNotificationGroup(NotificationGroupUi group)
    {
        // Same payload shape as AddNotificationGroup; only the route tells the server whether to
        // add or to update.
        await Post("Account/NotificationGroups/UpdateNotificationGroup", group, null, null);
    }

    /// <inheritdoc />
    public async Task UpdateNotificationGroup(NotificationGroupUi group, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Account/NotificationGroups/UpdateNotificationGroup", group, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task DeleteNotificationGroup(int groupId)
    {
        // Sends only the id as the body, so the server receives a bare number rather than an
        // object with a groupId member.
        await Post("Account/NotificationGroups/DeleteNotificationGroup", groupId, null, null);
    }

    /// <inheritdoc />
    public async Task DeleteNotificationGroup(int groupId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Account/NotificationGroups/DeleteNotificationGroup", groupId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<TablePagedDataUi<ScheduleInfoUi>> GetNotificationGroupScheduledTasks(int groupId, TableSearchPagedFilter filter)
    {
        // Returns schedule rows rather than groups; the groupId and filter pair is wrapped the
        // same way as the user id and filter in GetNotificationGroups.
        return await Post<TablePagedDataUi<ScheduleInfoUi>>("Account/NotificationGroups/GetNotificationGroupScheduledTasks", new { groupId, filter }, null, null);
    }

    /// <inheritdoc />
    public async Task<TablePagedDataUi<ScheduleInfoUi>> GetNotificationGroupScheduledTasks(int groupId, TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<ScheduleInfoUi>>("Account/NotificationGroups/GetNotificationGroupScheduledTasks", new { groupId, filter }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<TablePagedDataUi<DeviceRow>> GetNotificationGroupDevices(int groupId, TableSearchPagedFilter filter)
    {
        // Device rows for one group, paged by the filter; it has the same shape as
        // GetNotificationGroupScheduledTasks, with a different route and row type.
        return await Post<TablePagedDataUi<DeviceRow>>("Account/NotificationGroups/GetNotificationGroupDevices", new { groupId, filter }, null, null);
    }

    /// <inheritdoc />
    public async Task<TablePagedDataUi<DeviceRow>> GetNotificationGroupDevices(int groupId, TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<DeviceRow>>("Account/NotificationGroups/GetNotificationGroupDevices", new { groupId, filter }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<NotificationGroupUi[]> GetDeviceLinkedGlobalNotificationGroups(int deviceId)
    {
        // Unlike the group lists above, this returns a plain array rather than a paged table, with
        // the device id alone as the body.
        return await Post<NotificationGroupUi[]>("Account/NotificationGroups/GetDeviceLinkedGlobalNotificationGroups", deviceId, null, null);
    }

    /// <inheritdoc />
    public async Task<NotificationGroupUi[]> GetDeviceLinkedGlobalNotificationGroups(int deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<NotificationGroupUi[]>("Account/NotificationGroups/GetDeviceLinkedGlobalNotificationGroups", deviceId, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task SetDeviceNotificationGroups(int deviceId, int[] groupIds)
    {
        // The whole groupIds array goes in one request alongside deviceId; an empty or null array
        // is passed on as it is, and its meaning is left to the server.
        await Post("Account/NotificationGroups/SetDeviceNotificationGroups", new { deviceId, groupIds }, null, null);
    }

    /// <inheritdoc />
    public async Task SetDeviceNotificationGroups(int deviceId, int[] groupIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Account/NotificationGroups/SetDeviceNotificationGroups", new { deviceId, groupIds }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task DeleteDeviceNotificationGroupConnection(int deviceId, int groupId)
    {
        // Both ids are needed to name one device-to-group link, so they travel together in one
        // anonymous object.
        await Post("Account/NotificationGroups/DeleteDeviceNotificationGroupConnection", new { deviceId, groupId }, null, null);
    }

    /// <inheritdoc />
    public async Task DeleteDeviceNotificationGroupConnection(int deviceId, int groupId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Account/NotificationGroups/DeleteDeviceNotificationGroupConnection", new { deviceId, groupId }, cancellationToken, timeout);
    }
}
