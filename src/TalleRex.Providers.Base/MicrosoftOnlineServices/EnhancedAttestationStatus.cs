namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// Where an enhanced attestation stands, as the partner API words it.
/// </summary>
public class EnhancedAttestationStatus
{
    public string Status { get; set; }
}
