namespace TalleRex.Core.WebPortal.Controllers.Account
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.NotificationGroups;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
    using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

    /// <summary>
    /// Actions of the WebPortal server's NotificationGroupsController, called by the client through its proxy.
    /// </summary>
    public interface INotificationGroupsController
    {
        Task<TablePagedDataUi<NotificationGroupUi>> GetAllNotificationGroups(int? userId, bool includeGlobal);

        Task<TablePagedDataUi<NotificationGroupUi>> GetAllNotificationGroupsForSending(int? userId, bool includeGlobal);

        Task<TablePagedDataUi<NotificationGroupUi>> GetNotificationGroups(int? userId, TableSearchPagedFilter filter);

        Task<NotificationGroupUi> GetNotificationGroup(int groupId);

        Task AddNotificationGroup(NotificationGroupUi group);

        Task UpdateNotificationGroup(NotificationGroupUi group);

        Task DeleteNotificationGroup(int groupId);

        Task<TablePagedDataUi<ScheduleInfoUi>> GetNotificationGroupScheduledTasks(int groupId, TableSearchPagedFilter filter);

        Task<TablePagedDataUi<DeviceRow>> GetNotificationGroupDevices(int groupId, TableSearchPagedFilter filter);

        Task<NotificationGroupUi[]> GetDeviceLinkedGlobalNotificationGroups(int deviceId);

        Task SetDeviceNotificationGroups(int deviceId, int[] groupIds);

        Task DeleteDeviceNotificationGroupConnection(int deviceId, int groupId);
    }
}
