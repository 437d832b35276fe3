namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The status of a security alert in the legacy Graph security/alerts terms.
/// </summary>
public enum SecurityAlertStatus
{
    unknown,
    newAlert,
    inProgress,
    resolved
}
