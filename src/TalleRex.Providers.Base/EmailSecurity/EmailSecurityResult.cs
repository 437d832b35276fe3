namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>Outcome of an email security operation: the service's answer text and its status.</summary>
public class EmailSecurityResult
{
    public string Result { get; set; }
    public EmailSecurityStatus Status { get; set; }
}
