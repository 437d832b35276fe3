namespace TalleRex.EnterpriseServer.Base.Documentation.Passwords;

/// <summary>
/// A record of a password sent to someone by e-mail, and until when the shared link stays valid.
/// </summary>
public class PasswordShareHistory
{
    public int Id { get; set; }
    public int PasswordId { get; set; }
    public string Username { get; set; } = string.Empty;
    public DateTime Date { get; set; }
    public DateTime ExpirationDate { get; set; }
    public string SentToEmail { get; set; } = string.Empty;
}
