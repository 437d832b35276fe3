namespace TalleRex.EnterpriseServer.Base.MailTemplate.Models;

/// <summary>
/// One user of the "users not checked in" report letter.
/// </summary>
public class UsersNotCheckedInReportLetter
{
    public string DisplayName { get; set; }
    public string Email { get; set; }
}
