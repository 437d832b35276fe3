using TalleRex.EnterpriseServer.Base.WindowsAgent.AzureIoT;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent;

/// <summary>
/// Talks to the Azure IoT hub for the agent devices: their twins and their registration.
/// </summary>
public interface IAzureIoTController
{
    void RemoveDeviceFromAzureIoTHub(Guid deviceGuid, int? orgItemId);

    DeviceTwin GetIoTTwin(int deviceId);

    void UpdateIoTDesiredProperies(int deviceId, List<TwinProperty> desiredProperties);
}
