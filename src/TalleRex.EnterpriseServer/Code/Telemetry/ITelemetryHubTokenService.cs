namespace TalleRex.EnterpriseServer.Code.Telemetry
{
    /// <summary>
    /// Issues the tokens that devices and viewers present to the telemetry hub.
    /// </summary>
    public interface ITelemetryHubTokenService
    {
    }
}
