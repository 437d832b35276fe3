namespace TalleRex.EnterpriseServer.Base.EmailTriage;

/// <summary>
/// The mail operations found in the audit log. No caller reads a member of it yet.
/// </summary>
public class MailAuditSearchResult
{
}
