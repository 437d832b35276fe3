namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// OK is zero and means no wipe is pending.
/// </summary>
public enum ExchangeOnlineMobileDeviceStatusUi
{
    OK = 0,
    PendingWipe = 1,
    WipeSuccessful = 2,
    // The names the mobile device pages (061) give these: a wipe requested and not yet done, a wipe done.
    Ok = OK,
    DeviceRequestInProgress = PendingWipe,
    DeviceWiped = WipeSuccessful,
}
