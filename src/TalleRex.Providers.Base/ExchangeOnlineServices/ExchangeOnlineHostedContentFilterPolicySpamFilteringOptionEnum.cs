namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The values of the anti-spam policy setting of this name, as the cmdlets read and write them.
/// </summary>
public enum ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum
{
    Off,
    On,
    Test,
}
