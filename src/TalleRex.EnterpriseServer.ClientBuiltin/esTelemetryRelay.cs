/*
 * Wraps an esTelemetryRelayController, built once in the constructor from the injected token
 * service, relay and logger, and forwards each device stream request to it.
 */
using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Telemetry;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using TalleRex.EnterpriseServer.Controllers;
using Microsoft.Extensions.Logging;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// Transport for Telemetry Relay API methods.
    /// </summary>
    public class esTelemetryRelay
    {
        private readonly esTelemetryRelayController _base;

        public esTelemetryRelay(
            ITelemetryHubTokenService tokens,
            ITelemetryRelay relay,
            ILogger<esTelemetryRelayController> logger)
        {
            _base = new esTelemetryRelayController(tokens, relay, logger);
        }

        /// <summary>
        /// Finishes only when the controller's StreamDevice task finishes, and any exception from
        /// it reaches the caller through the await.
        /// </summary>
        public async Task StreamDeviceAsync(int deviceId)
        {
            await _base.StreamDevice(deviceId);
        }
    }
}
