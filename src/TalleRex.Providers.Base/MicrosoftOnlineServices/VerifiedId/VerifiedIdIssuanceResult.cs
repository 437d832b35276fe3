namespace TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId;

/// <summary>
/// An issuance request as the Verified ID service created it: its id, the deep link and QR code
/// the holder opens, and its expiry (Unix seconds).
/// </summary>
public class VerifiedIdIssuanceResult
{
    public string RequestId { get; set; }
    public string Url { get; set; }
    public string QrCodeDataUri { get; set; }
    public long Expiry { get; set; }
}
