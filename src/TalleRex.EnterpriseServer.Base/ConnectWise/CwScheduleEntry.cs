namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>A ConnectWise schedule entry of a member. No caller reads a member of it yet.</summary>
public class CwScheduleEntry
{
}
