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
}
