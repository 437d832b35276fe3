namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// SenderAddressLocation of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleSenderAddressLocationEnum
{
    Header,
    Envelope,
    HeaderOrEnvelope
}
