namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// OK is zero and means no wipe is pending.
/// </summary>
public enum ExchangeOnlineMobileDeviceStatusUi
{
    OK = 0,
    PendingWipe = 1,
    WipeSuccessful = 2,
    // The names the Exchange Server mobile device pages give these: a wipe requested and not yet done, a wipe done.
    Ok = OK,
    DeviceRequestInProgress = PendingWipe,
    DeviceWiped = WipeSuccessful,
    // The names the Exchange Online mailbox mobile pages give them: Pending a wipe requested, Wiped a wipe done.
    Pending = PendingWipe,
    Wiped = WipeSuccessful,
    // Device access states those pages and the Exchange Server device list colour (approval pending, approved, blocked, an error);
    // no provider reports them yet, so they show in their own colour only once one does.
    ApprovalPending = 3,
    Approved = 4,
    Blocked = 5,
    Error = 6,
}
