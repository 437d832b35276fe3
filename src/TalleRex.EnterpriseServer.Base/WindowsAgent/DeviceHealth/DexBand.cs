namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: dex band.
/// </summary>
public enum DexBand
{
    Healthy,
    Caution,
    Degraded,
    Critical,
}
