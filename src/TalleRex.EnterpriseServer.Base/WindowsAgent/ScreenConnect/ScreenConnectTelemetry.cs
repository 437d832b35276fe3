namespace TalleRex.EnterpriseServer.Base.WindowsAgent.ScreenConnect;

/// <summary>
/// Windows agent: screen connect telemetry.
/// </summary>
public class ScreenConnectTelemetry
{
    public string Name { get; set; }
    public DateTime Time { get; set; }
    public SCHostSessionEventType Type { get; set; }
}
