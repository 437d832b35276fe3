namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// OK is zero and means no wipe is pending.
/// </summary>
public enum ExchangeOnlineMobileDeviceStatusUi
{
    OK = 0,
    PendingWipe = 1,
    WipeSuccessful = 2
}
