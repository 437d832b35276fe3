/*
 * Holds a nullable local password expiry time and a notification flag.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class PartnerPasswordExpiryInfoEntryUi
{
    public DateTime? PasswordExpiryLocalTime { get; set; }

    public bool IsNeedNotification { get; set; }
}
