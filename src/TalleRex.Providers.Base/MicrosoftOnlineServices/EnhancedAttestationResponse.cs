namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// The answer to an enhanced attestation request: the attestation's id.
/// </summary>
public class EnhancedAttestationResponse
{
    public Guid AttestationId { get; set; }
}
