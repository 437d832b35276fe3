using TalleRex.EnterpriseServer.Base.System;

namespace TalleRex.EnterpriseServer.Code.Telemetry
{
    /// <summary>
    /// Issues the tokens that devices and viewers present to the telemetry hub.
    /// </summary>
    public interface ITelemetryHubTokenService
    {
        string GetTelemetryTokenPublicKey();

        TelemetryHubTokenResult GetTelemetryHubToken(int deviceId, string subject);
    }
}
