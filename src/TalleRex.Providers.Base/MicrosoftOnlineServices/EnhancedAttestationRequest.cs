namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// Asks for an enhanced attestation of a customer's signatory, whose id a customer agreement then carries.
/// </summary>
public class EnhancedAttestationRequest
{
    public string Country { get; set; }
    public string Language { get; set; }
    public string CompanyName { get; set; }
    public string SignatoryFirstName { get; set; }
    public string SignatoryLastName { get; set; }
    public string EmailAddress { get; set; }
    public string PhoneNumber { get; set; }
}
