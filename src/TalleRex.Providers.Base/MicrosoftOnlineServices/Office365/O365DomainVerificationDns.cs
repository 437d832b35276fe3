namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// The TXT record that verifies a domain in Microsoft 365: Value is the part after "=" of
/// Graph's "MS=..." text, Ttl the record's time to live in seconds ("0" when Graph gives none).
/// </summary>
public class O365DomainVerificationDns
{
    public string Value { get; set; }
    public string Ttl { get; set; }
}
