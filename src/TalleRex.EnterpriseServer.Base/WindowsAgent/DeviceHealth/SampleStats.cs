namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: sample stats.
/// </summary>
public class SampleStats
{
    public int Expected { get; set; }
    public int Received { get; set; }
    public double GapRatio { get; set; }
    public double LongestGapMinutes { get; set; }
}
