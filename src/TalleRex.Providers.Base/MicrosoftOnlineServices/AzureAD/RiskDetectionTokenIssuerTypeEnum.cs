namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Issuer of the token of a detected sign-in; member names are Graph's values (parsed ignoring case).
/// </summary>
public enum RiskDetectionTokenIssuerTypeEnum
{
    AzureAD,
    ADFederationServices,
    UnknownFutureValue
}
