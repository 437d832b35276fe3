namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// Windows agent: telemetry hub token result.
/// </summary>
public class TelemetryHubTokenResult
{
    public string Token { get; set; }
    public string Error { get; set; }
}
