using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent
{
    /// <summary>
    /// Relays a device's live telemetry stream to the caller.
    /// </summary>
    public interface ITelemetryRelay
    {
        Task StreamDevice(int deviceId);
    }
}
