namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The AuthenticationFailAction values of an anti-phishing policy, named as the cmdlets read and write them.
/// </summary>
public enum ExchangeOnlineAntiPhishPolicyAuthenticationFailActionEnum
{
    MoveToJmf,
    Quarantine,
}
