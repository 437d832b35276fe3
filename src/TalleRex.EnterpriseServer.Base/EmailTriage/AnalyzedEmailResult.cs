namespace TalleRex.EnterpriseServer.Base.EmailTriage;

/// <summary>
/// The analysis of a message. No caller reads a member of it yet.
/// </summary>
public class AnalyzedEmailResult
{
}
