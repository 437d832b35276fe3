namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EmailRemediation;

/// <summary>
/// Result of starting a remediation: Accepted (HTTP 202) with the Action Center link, else the status code and the error.
/// </summary>
public class EmailRemediationOutcome
{
    public bool Accepted { get; set; }
    public int StatusCode { get; set; }
    public string ActionCenterLink { get; set; }
    public bool PermissionMissing { get; set; }
    public string Error { get; set; }
}
