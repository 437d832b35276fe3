namespace TalleRex.EnterpriseServer.Base.ConnectWise;

/// <summary>
/// A ConnectWise member with their check-in over a span (the employees timecard widget): the check-in status text
/// ("No Check-in Today", "Checked In at …", "Checked Out at …"), the lunch taken and the tickets worked on.
/// </summary>
public class ConnectWiseSystemMemberWithCheckInDetails : ConnectWiseSystemMember
{
	public string CheckInStatus { get; set; }
	public string LunchTime { get; set; }
	public IList<int> Tickets { get; set; }
}
