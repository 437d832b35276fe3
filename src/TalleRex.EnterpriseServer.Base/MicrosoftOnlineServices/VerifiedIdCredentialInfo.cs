namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// A user's Verified ID credential: its state, when it was issued and the pending issuance request (URL, PIN, expiry).
/// </summary>
public class VerifiedIdCredentialInfo
{
    public VerifiedIdCredentialStatus Status { get; set; }
    public DateTimeOffset? IssuedOn { get; set; }
    public string Url { get; set; }
    public string PinCode { get; set; }
    public long? Expiry { get; set; }
}
