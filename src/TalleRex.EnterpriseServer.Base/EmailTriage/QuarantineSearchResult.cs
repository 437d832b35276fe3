namespace TalleRex.EnterpriseServer.Base.EmailTriage;

/// <summary>
/// The quarantined messages found by a search. No caller reads a member of it yet.
/// </summary>
public class QuarantineSearchResult
{
}
