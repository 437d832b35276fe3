namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: drive stats.
/// </summary>
public class DriveStats
{
    public string Name { get; set; }
    public double TotalMb { get; set; }
    public double FreeMb { get; set; }
    public double FreePercent { get; set; }
    public double FillRateMbPerDay { get; set; }
    public double? DaysUntilFull { get; set; }
}
