namespace TalleRex.EnterpriseServer.Base.EmailTriage;

/// <summary>
/// The threat context of a message. No caller reads a member of it yet.
/// </summary>
public class EmailThreatContextResult
{
}
