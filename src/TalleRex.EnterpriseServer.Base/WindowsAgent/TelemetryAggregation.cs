namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: telemetry aggregation.
/// </summary>
public class TelemetryAggregation
{
}
