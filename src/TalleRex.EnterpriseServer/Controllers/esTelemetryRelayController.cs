using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.Telemetry;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using Microsoft.Extensions.Logging;

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esTelemetryRelayController
    {
        private readonly ITelemetryHubTokenService _tokens;
        private readonly ITelemetryRelay _relay;
        private readonly ILogger<esTelemetryRelayController> _logger;

        public esTelemetryRelayController(ITelemetryHubTokenService tokens, ITelemetryRelay relay, ILogger<esTelemetryRelayController> logger)
        {
            _tokens = tokens;
            _relay = relay;
            _logger = logger;
        }

        public Task StreamDevice(int deviceId)
        {
            return _relay.StreamDevice(deviceId);
        }
    }
}
