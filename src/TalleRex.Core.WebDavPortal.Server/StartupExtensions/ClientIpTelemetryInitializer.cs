using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.AspNetCore.Http;

namespace TalleRex.Core.WebDavPortal.Server.StartupExtensions
{
    /// <summary>
    /// Tags every telemetry item with the client IP and the agent version header.
    ///
    /// Only RemoteIpAddress is consulted -- X-Forwarded-For is never read, since a client
    /// can set that header itself.
    ///
    /// The agent version is truncated to a fixed maximum length.
    /// </summary>
    public class ClientIpTelemetryInitializer : ITelemetryInitializer
    {
        private const string AgentVersionHeaderName = "X-Agent-Version";
        private const int MaxAgentVersionLength = 64;

        private readonly IHttpContextAccessor _httpContextAccessor;

        public ClientIpTelemetryInitializer(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public void Initialize(ITelemetry telemetry)
        {
            // Telemetry raised outside a request has no HttpContext and is left untagged.
            var httpContext = _httpContextAccessor.HttpContext;
            if (httpContext is null)
                return;

            var clientIp = httpContext.Connection.RemoteIpAddress?.ToString();
            if (!string.IsNullOrEmpty(clientIp))
                telemetry.Context.GlobalProperties["client_ip"] = clientIp;

            var agentVersion = httpContext.Request.Headers[AgentVersionHeaderName].ToString();
            if (!string.IsNullOrEmpty(agentVersion))
            {
                // Cuts the header to 64 characters, so a 100-character value is stored as its
                // first 64.
                telemetry.Context.GlobalProperties["agent_version"] =
                    agentVersion.Length > MaxAgentVersionLength
                        ? agentVersion.Substring(0, MaxAgentVersionLength)
                        : agentVersion;
            }
        }
    }
}
