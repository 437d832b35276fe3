namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Wipe state of a mobile device, as the ExchangeOnline mirror in the portal Dto (OK, PendingWipe, WipeSuccessful).
/// </summary>
public enum MobileDeviceStatus
{
    OK,
    PendingWipe,
    WipeSuccessful
}
