namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>
/// Result of an email security call: its status and the text the service returned (e.g. an auth ticket).
/// </summary>
public class EmailSecurityResult
{
    public string Result { get; set; }
    public EmailSecurityStatus Status { get; set; }
}
