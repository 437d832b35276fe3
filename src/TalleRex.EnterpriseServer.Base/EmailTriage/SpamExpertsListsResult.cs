namespace TalleRex.EnterpriseServer.Base.EmailTriage;

/// <summary>
/// The SpamExperts allow and block lists of a domain. No caller reads a member of it yet.
/// </summary>
public class SpamExpertsListsResult
{
}
