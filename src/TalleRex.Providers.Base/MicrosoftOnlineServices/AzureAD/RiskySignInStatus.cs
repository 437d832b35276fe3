namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// Outcome of a risky sign-in: the error code (0 for success) and the reason of a failure.
/// </summary>
public class RiskySignInStatus
{
    public int? ErrorCode { get; set; }
    public string FailureReason { get; set; }
    public string AdditionalDetails { get; set; }
}
