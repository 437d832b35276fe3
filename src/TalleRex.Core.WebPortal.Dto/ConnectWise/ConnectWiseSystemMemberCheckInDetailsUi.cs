namespace TalleRex.Core.WebPortal.Dto.ConnectWise;

/// <summary>
/// A ConnectWise member on the employees timecard: the member with its check-in status, lunch time and
/// the tickets it works on (shown only while not checked out).
/// </summary>
public class ConnectWiseSystemMemberCheckInDetailsUi : ConnectWiseSystemMemberUi
{
    public string CheckInStatus { get; set; }
    public string LunchTime { get; set; }
    public IList<int> Tickets { get; set; }
}
