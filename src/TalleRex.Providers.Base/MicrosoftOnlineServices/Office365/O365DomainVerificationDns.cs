namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// The TXT record Microsoft 365 asks for to verify a domain: the MS= value and its TTL, both as text.
/// </summary>
public class O365DomainVerificationDns
{
    public string Value { get; set; }
    public string Ttl { get; set; }
}
