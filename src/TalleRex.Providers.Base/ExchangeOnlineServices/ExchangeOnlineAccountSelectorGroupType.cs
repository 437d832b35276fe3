namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The group an account is listed under in the portal's account picker. The numbers match the
/// portal's EOAccountSelectorGroupType (DistributionList, GuestMailUser and DynamicDistributionList
/// there are DistributionGroup, GuestUsers and DynamicDistributionGroup here); GroupMailbox and
/// MailContact come after them.
/// </summary>
public enum ExchangeOnlineAccountSelectorGroupType
{
    Mailbox = 0,
    DistributionGroup = 1,
    PublicFolder = 2,
    Contact = 3,
    User = 4,
    SecurityGroup = 5,
    Other = 6,
    GuestUsers = 7,
    DynamicDistributionGroup = 8,
    MailEnabledSecurityGroup = 9,
    GroupMailbox = 10,
    MailContact = 11
}
