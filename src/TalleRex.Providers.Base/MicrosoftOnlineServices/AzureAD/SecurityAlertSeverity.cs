namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The severity of a security alert in the legacy Graph security/alerts terms.
/// </summary>
public enum SecurityAlertSeverity
{
    unknown,
    informational,
    low,
    medium,
    high
}
