namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// Written from its callers: the transport rule pages cast the rule's spam confidence level
/// (ApplyIfSCLOver, ExceptIfSCLOver, ActionSetSCL: Exchange's -1 to 9) to this enum for a dropdown
/// and back. -1 bypasses spam filtering; the others are the SCL levels 0 to 9.
/// </summary>
public enum SclLevels
{
    BypassSpamFiltering = -1,
    Zero = 0,
    One = 1,
    Two = 2,
    Three = 3,
    Four = 4,
    Five = 5,
    Six = 6,
    Seven = 7,
    Eight = 8,
    Nine = 9,
}
