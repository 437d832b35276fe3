namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One app registration with its requested permissions (each as name/Granted or name/NotGranted) and whether all are granted.
/// </summary>
public class ConsentedAppReportItem
{
    public string ApplicationName { get; set; }
    public string Permissions { get; set; }
    public bool AdminConsented { get; set; }
    public string Expiration { get; set; }
    public string Justification { get; set; }
}
