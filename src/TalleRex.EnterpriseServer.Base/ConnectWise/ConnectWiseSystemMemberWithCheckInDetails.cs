namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>A ConnectWise member with their check-in details over a span. No caller reads a member of it yet.</summary>
public class ConnectWiseSystemMemberWithCheckInDetails
{
}
