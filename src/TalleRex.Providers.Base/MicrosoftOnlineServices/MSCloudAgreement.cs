namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// A customer's acceptance of the Microsoft Customer Agreement: when, which template, the contact who
/// accepted and, when it went through an enhanced attestation, that attestation's id.
/// </summary>
public class MSCloudAgreement
{
    public DateTime DateAgreedUtc { get; set; }
    public string TemplateId { get; set; }
    public Guid? AttestationId { get; set; }
    public AgreementContact Contact { get; set; }
}
