namespace TalleRex.Providers.Base.HostedSolution;

public class ExchangeMobileDevice
{
    public string DeviceModel { get; set; }
    public string DeviceType { get; set; }
    public DateTime FirstSyncTime { get; set; }
    public string Id { get; set; }
    public DateTime LastSyncAttemptTime { get; set; }
    public MobileDeviceStatus Status { get; set; }
}
