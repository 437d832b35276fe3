namespace TalleRex.EnterpriseServer.Base.MailTemplate.Models;

/// <summary>
/// One user of the "users not checked in" report letter. No caller reads a member of it yet.
/// </summary>
public class UsersNotCheckedInReportLetter
{
}
