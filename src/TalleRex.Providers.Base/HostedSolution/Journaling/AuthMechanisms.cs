namespace TalleRex.Providers.Base.HostedSolution.Journaling;

/// <summary>
/// SmartHostAuthMechanism of New/Set-SendConnector.
/// </summary>
public enum AuthMechanisms
{
    None,
    BasicAuth,
    BasicAuthRequireTLS,
    ExchangeServer,
    ExternalAuthoritative
}
