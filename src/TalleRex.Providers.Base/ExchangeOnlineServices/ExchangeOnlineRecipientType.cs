namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// An Exchange Online recipient's type, as Get-Recipient returns it in RecipientType. The first
/// members keep the numbers of the portal's EORecipientType, which the portal converts to by
/// number; the later ones name the kinds of recipient the provider picks its cmdlets by.
/// </summary>
public enum ExchangeOnlineRecipientType
{
    DynamicDistributionGroup = 0,
    UserMailbox = 1,
    MailUser = 2,
    MailContact = 3,
    MailUniversalDistributionGroup = 4,
    MailUniversalSecurityGroup = 5,
    MailNonUniversalGroup = 6,
    PublicFolder = 7,
    User = UserMailbox, // the mail flow switch names a mailbox User (Set-Mailbox), its caller UserMailbox
    SchedulingMailbox = 9,
    Undefined = 10,
    GuestUser = 11,
    Mailbox = UserMailbox, // the provider's switches name a user's mailbox Mailbox, its callers UserMailbox
    SharedMailbox = User, // a shared mailbox is changed with Set-Mailbox, as a user's is
    DistributionGroup = MailUniversalSecurityGroup, // the Set- and address switches name a list DistributionGroup, the list's callers MailUniversalSecurityGroup
    UniversalDistributionGroup = 15,
    SecurityGroup = DistributionGroup, // the Get- switch names a list SecurityGroup, the list's mail flow read DistributionGroup
    UnifiedGroup = 17,
    Contact = MailContact // the provider's mail flow and Set-/Remove- switches name a contact Contact, its Get- switch MailContact
}
