namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// An Exchange Online recipient's RecipientTypeDetails; the numbers are those of the portal's
/// EORecipientTypeDetails, which the portal converts to by number.
/// </summary>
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
    Undefined = 16,
    GuestMailUser = 17
}
