/*
 * Address location: Header is 0 and the default, Envelope is 1 and HeaderOrEnvelope is 2.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleSenderAddressLocation
{
    Header = 0,
    Envelope = 1,
    HeaderOrEnvelope = 2
}
