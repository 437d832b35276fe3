namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// Windows agent: telemetry relay status.
/// </summary>
public class TelemetryRelayStatus
{
    public bool Connected { get; set; }
    public int Streams { get; set; }
    public string Message { get; set; }
}
