/*
 * Recipient detail kinds numbered 0 to 16, from UserMailbox as the default to Undefined; they have
 * the same names and values as EORecipientTypeDetails, which adds GuestMailUser at 17.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

public enum ExchangeOnlineRecipientTypeDetails
{
    UserMailbox = 0,
    SharedMailbox = 1,
    RoomMailbox = 2,
    EquipmentMailbox = 3,
    LinkedMailbox = 4,
    MailUser = 5,
    RemoteUserMailbox = 6,
    RemoteRoomMailbox = 7,
    RemoteEquipmentMailbox = 8,
    RemoteSharedMailbox = 9,
    MailContact = 10,
    DiscoveryMailbox = 11,
    MailUniversalDistributionGroup = 12,
    MailUniversalSecurityGroup = 13,
    User = 14,
    SchedulingMailbox = 15,
    Undefined = 16
}
