namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Kind of an organization account. The first twelve keep the numbers stored in the
/// ExchangeAccounts table's AccountType column.
/// </summary>
public enum ExchangeAccountType
{
    Mailbox = 1,
    Contact = 2,
    DistributionList = 3,
    PublicFolder = 4,
    Room = 5,
    Equipment = 6,
    User = 7,
    SecurityGroup = 8,
    DefaultSecurityGroup = 9,
    SharedMailbox = 10,
    DeletedUser = 11,
    JournalingMailbox = 12,
    Microsoft365Group,
    Guest,
    SharedMailboxWithItemLevelPermission,
    OnlineDistributionList,
    OnlineMailEnabledSecurityGroup,
    UserMailbox,
    RoomMailbox,
    EquipmentMailbox,
    RemoteSharedMailbox,
    OnlineArchiveMailbox,
    SharedOnlineMailbox,
    SharedOnlineArchiveMailbox,
    ExchangeOnline,
    ExchangeOnlineArchiving,
    ExchangeOnlineSharedMailbox,
    ExchangeOnlineRoomMailbox,
    ExchangeOnlineDistributionList,
    OCSUser,
    Group,
    DefaultGroup,
    Alias,
    NotAUSerId,
    // The online mailbox kinds that the portal's twin enum (Dto ExchangeAccountType) names; WebMapper maps the
    // two by number, so they take the twin's numbers.
    OnlineMailbox = 42,
    OnlineSharedMailbox = 49,
    OnlineRoomMailbox = 50,
    OnlineEquipmentMailbox = 51,
    // The portal twin's names of an organization's cloud (Entra) users and guests, which its Microsoft 365 group
    // owner and member pickers list (GetAllOrganizationAccounts); the twin's numbers, as above.
    AadUser = 52,
    AadGuest = 53
}
