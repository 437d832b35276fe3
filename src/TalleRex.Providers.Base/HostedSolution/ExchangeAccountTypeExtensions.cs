namespace TalleRex.Providers.Base.HostedSolution;

public static class ExchangeAccountTypeExtensions
{
    /// <summary>
    /// True for the kinds of account that SharePoint knows as a user, by its user principal name (users and mailboxes of
    /// every kind). Groups (given permissions by their directory object id), contacts, public folders and aliases are not.
    /// </summary>
    public static bool IsSharePointUserType(this ExchangeAccountType accountType)
    {
        switch (accountType)
        {
            case ExchangeAccountType.Contact:
            case ExchangeAccountType.PublicFolder:
            case ExchangeAccountType.Alias:
            case ExchangeAccountType.DistributionList:
            case ExchangeAccountType.SecurityGroup:
            case ExchangeAccountType.DefaultSecurityGroup:
            case ExchangeAccountType.Microsoft365Group:
            case ExchangeAccountType.OnlineDistributionList:
            case ExchangeAccountType.OnlineMailEnabledSecurityGroup:
            case ExchangeAccountType.ExchangeOnlineDistributionList:
            case ExchangeAccountType.Group:
            case ExchangeAccountType.DefaultGroup:
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// True for the four online mailbox kinds, as the portal's IsOnlineMailboxType reads its twin enum.
    /// </summary>
    public static bool IsOnlineMailboxType(this ExchangeAccountType accountType)
    {
        return accountType == ExchangeAccountType.OnlineMailbox
               || accountType == ExchangeAccountType.OnlineSharedMailbox
               || accountType == ExchangeAccountType.OnlineRoomMailbox
               || accountType == ExchangeAccountType.OnlineEquipmentMailbox;
    }

    /// <summary>
    /// True for a plain user and for the online mailbox kinds (the accounts that have no on-premise mailbox).
    /// </summary>
    public static bool IsUserOrOnlineMailbox(this ExchangeAccountType accountType)
    {
        return accountType == ExchangeAccountType.User || accountType.IsOnlineMailboxType();
    }
}
