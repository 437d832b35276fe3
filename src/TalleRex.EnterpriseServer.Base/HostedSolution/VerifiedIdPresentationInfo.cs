namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// A Verified ID presentation request for a user verification token: its state, the URL the
/// wallet opens, and when it expires (Unix seconds).
/// </summary>
public class VerifiedIdPresentationInfo
{
    public VerifiedIdPresentationStatus Status { get; set; }
    public string Url { get; set; }
    public long? Expiry { get; set; }
}
