namespace TalleRex.Core.WebPortal.Controllers.Settings
{

    using TalleRex.Core.WebPortal.Dto.Settings;

    /// <summary>
    /// Actions of the WebPortal server's DeviceAppGroupsController, called by the client through its proxy.
    /// </summary>
    public interface IDeviceAppGroupsController
    {
        Task<List<DeviceAppGroupUi>> GetDeviceAppGroups();

        Task<DeviceAppGroupUi> GetDeviceAppGroup(int id);

        Task<int> CreateDeviceAppGroup(DeviceAppGroupUi group);

        Task UpdateDeviceAppGroup(DeviceAppGroupUi group);

        Task DeleteDeviceAppGroup(int id);

        Task AddAppsToDeviceAppGroup(int groupId, List<string> appNames);

        Task RemoveAppsFromDeviceAppGroup(int groupId, List<string> appNames);
    }
}
