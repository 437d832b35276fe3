using TalleRex.EnterpriseServer.Base.ConnectWise.Api;

namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// A span of check-in time entries with the ConnectWise time and approved time off of the same span.
/// </summary>
public class CheckInPeriod
{
    public TimeEntry[] TimeEntries { get; set; }
    public ConnectWiseApiTicketTimeEntry[] ConnectWiseTimeEntries { get; set; }
    public ConnectWiseApiTicketTimeEntry[] ConnectWisePTOTimeEntries { get; set; }
    public ApprovedPtoSpan[] LocalApprovedPto { get; set; }
    public string Employee { get; set; }
    public bool IsEmployeeHourlyRateType { get; set; }
}
