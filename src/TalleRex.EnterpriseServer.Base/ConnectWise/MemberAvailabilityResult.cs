namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>Which of the given members are available at a time. No caller reads a member of it yet.</summary>
public class MemberAvailabilityResult
{
}
