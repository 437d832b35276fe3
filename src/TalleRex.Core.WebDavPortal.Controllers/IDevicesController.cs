namespace TalleRex.Core.WebDavPortal.Controllers
{
    using TalleRex.Core.WebDavPortal.Dto.Devices;

    /// <summary>
    /// Actions of the WebDavPortal server's DevicesController (the signed-in user's devices), called by the client through its proxy.
    /// </summary>
    public interface IDevicesController
    {
        Task<ManagedDeviceUi[]> GetMyManagedDevices();

        Task<DeviceConnectInfoUi> GetConnectUrl(string deviceId);

        Task<MobileDeviceUi[]> GetMyMobileDevices();
    }
}
