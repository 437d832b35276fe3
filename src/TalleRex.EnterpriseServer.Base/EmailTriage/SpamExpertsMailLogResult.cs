namespace TalleRex.EnterpriseServer.Base.EmailTriage;

/// <summary>
/// The messages found in the SpamExperts mail log. No caller reads a member of it yet.
/// </summary>
public class SpamExpertsMailLogResult
{
}
