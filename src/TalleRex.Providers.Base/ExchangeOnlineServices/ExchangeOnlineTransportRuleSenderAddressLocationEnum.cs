namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public enum ExchangeOnlineTransportRuleSenderAddressLocationEnum
{
    Header,
    Envelope,
    HeaderOrEnvelope
}
