namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A row of the consented applications report. Permissions is a comma-separated list of
/// "Resource/Permission/Status" entries; Expiration is "yyyy-MM-dd" or empty.
/// </summary>
public class ConsentedAppReportItem
{
    public string ApplicationName { get; set; }
    public string Permissions { get; set; }
    public bool AdminConsented { get; set; }
    public string Expiration { get; set; }
    public string Justification { get; set; }
}
