/*
 * Each value equals the number in its name, from Zero at 0 to Nine at 9, while BypassSpamFiltering
 * is -1; Zero is the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportSclOver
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
    Nine = 9
}
