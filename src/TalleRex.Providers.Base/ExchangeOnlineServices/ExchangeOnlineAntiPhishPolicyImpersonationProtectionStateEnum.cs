namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The ImpersonationProtectionState values of an anti-phishing policy, named as the cmdlets read and write them.
/// </summary>
public enum ExchangeOnlineAntiPhishPolicyImpersonationProtectionStateEnum
{
    Automatic,
    Manual,
    Off,
}
