namespace TalleRex.EnterpriseServer.Base.Documentation.Passwords;

/// <summary>
/// One entry of a password's activity log.
/// </summary>
public class PasswordsLog
{
    public long Id { get; set; }
    public DateTime? CreatedDate { get; set; }
    public string Comment { get; set; }
    public string UserName { get; set; }
}
