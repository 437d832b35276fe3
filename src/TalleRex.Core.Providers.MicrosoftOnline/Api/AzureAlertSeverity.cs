namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// The severities of an Azure Monitor alert rule, from Sev0 (Critical) to Sev4 (Verbose); the value is
    /// the severity number the Azure API takes.
    /// </summary>
    public enum AzureAlertSeverity
    {
        Critical = 0,
        Error = 1,
        Warning = 2,
        Informational = 3,
        Verbose = 4
    }
}
