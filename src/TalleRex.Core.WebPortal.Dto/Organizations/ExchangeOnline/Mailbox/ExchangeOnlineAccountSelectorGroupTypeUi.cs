namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// Numbers 0 to 6 match the first members of EOAccountSelectorGroupType.
/// </summary>
public enum ExchangeOnlineAccountSelectorGroupTypeUi
{
    Mailbox = 0,
    DistributionList = 1,
    PublicFolder = 2,
    Contact = 3,
    User = 4,
    SecurityGroup = 5,
    Other = 6,
    // accounts passed in from outside the loaded lists (ExchangeOnlineAccountSelector's ExtraAccounts)
    Unknown = 7,
    // guest users of the tenant (EOMailboxService.GetAccounts with ExchangeOnlineAccountOptions.GuestUsers)
    Guest = 8
}
