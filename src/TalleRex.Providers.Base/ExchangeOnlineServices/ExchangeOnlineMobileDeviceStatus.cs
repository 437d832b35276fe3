namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// Wipe state of a mobile device: Wiped once the device acknowledged a wipe, Confirm while a wipe is requested or sent.
/// </summary>
public enum ExchangeOnlineMobileDeviceStatus
{
    OK,
    Confirm,
    Wiped
}
