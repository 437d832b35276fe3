using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.System;

namespace TalleRex.EnterpriseServer.Code.WindowsAgent
{
    /// <summary>
    /// Relays a device's live telemetry stream to the caller.
    /// </summary>
    public interface ITelemetryRelay
    {
        Task StreamDevice(int deviceId);

        TelemetryRelayStatus GetTelemetryRelayStatus();
    }
}
