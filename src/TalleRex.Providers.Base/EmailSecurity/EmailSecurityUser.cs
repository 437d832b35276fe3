namespace TalleRex.Providers.Base.EmailSecurity;

/// <summary>A user of the email security service (a domain administrator or a mailbox user).</summary>
public class EmailSecurityUser
{
    public int Id { get; set; }
    public string Username { get; set; }
    public string Domain { get; set; }
    public string Email { get; set; }
    public EmailSecurityUserRole Role { get; set; }
}
