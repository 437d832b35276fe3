/*
 * Classifies ExchangeAccountType values. IsOnlineMailboxType is the shared four-type test, the two
 * mailbox checks also require the O365 flag, and ToDisplayAccountType shows OnlineMailbox as User.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public static class ExchangeAccountTypeExtensions
{
    public static ExchangeAccountType ToDisplayAccountType(this ExchangeAccountType accountType)
    {
        // Other online types, such as OnlineSharedMailbox, pass through unchanged.
        return accountType == ExchangeAccountType.OnlineMailbox
            ? ExchangeAccountType.User
            : accountType;
    }

    public static bool HasExchangeOnlineMailbox(bool isO365Account, ExchangeAccountType accountType)
    {
        return isO365Account && accountType.IsOnlineMailboxType();
    }

    public static bool MayHaveExchangeOnlineMailbox(bool isO365Account, ExchangeAccountType accountType)
    {
        // This also accepts User. For example, (true, User) gives true here but false in
        // HasExchangeOnlineMailbox.
        return isO365Account &&
               (accountType == ExchangeAccountType.User || accountType.IsOnlineMailboxType());
    }

    public static bool IsOnlineMailboxType(this ExchangeAccountType accountType)
    {
        return accountType == ExchangeAccountType.OnlineMailbox
               || accountType == ExchangeAccountType.OnlineSharedMailbox
               || accountType == ExchangeAccountType.OnlineRoomMailbox
               || accountType == ExchangeAccountType.OnlineEquipmentMailbox;
    }
}
