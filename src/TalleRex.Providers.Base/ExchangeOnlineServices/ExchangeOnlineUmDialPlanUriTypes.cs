namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The URI type of a UM dial plan (its -URIType): telephone extension, E.164 number or SIP name.
/// </summary>
public enum ExchangeOnlineUmDialPlanUriTypes
{
    TelExtn = 0,
    E164 = 1,
    SipName = 2
}
