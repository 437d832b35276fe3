using AzureIoTHub;
using TalleRex.EnterpriseServer.Base.WindowsAgent.AzureIoT;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// The agent devices on the IoT hub (the stand-in of stubs/AzureIoTHub), each under the IoT name that RegisterDevice
/// gave it; the portal reaches a device's twin as it reaches the device.
/// </summary>
public class AzureIoTController(EnterpriseServerContext db, IWindowsAgentController agents) : IAzureIoTController
{
    public void RemoveDeviceFromAzureIoTHub(Guid deviceGuid, int? orgItemId)
    {
        foreach (var device in db.Device.Where(d => d.Guid == deviceGuid && (orgItemId == null || d.ItemID == orgItemId) && d.IoTName != null && d.IoTName != "").ToList())
        {
            IoTHub.Instance.RemoveDevice(device.IoTName);
            device.IoTName = "";
        }
        db.SaveChanges();
    }

    public DeviceTwin GetIoTTwin(int deviceId)
    {
        var device = HubDevice(agents, deviceId);
        return new DeviceTwin
        {
            IsOnline = device.IsConnected,
            ReportedProperties = device.Reported.Select(p => new TwinProperty(p.Key, p.Value)).ToArray(),
            DesiredProperties = device.Desired.Select(p => new TwinProperty(p.Key, p.Value)).ToArray()
        };
    }

    public void UpdateIoTDesiredProperies(int deviceId, List<TwinProperty> desiredProperties)
    {
        var device = HubDevice(agents, deviceId);
        foreach (var property in desiredProperties)
            device.Desired[property.Key] = property.Value;
    }

    internal static IoTDevice HubDevice(IWindowsAgentController agents, int deviceId) => IoTHub.Instance.GetDevice(agents.GetDeviceById(deviceId, false).IoTName ?? "");
}
