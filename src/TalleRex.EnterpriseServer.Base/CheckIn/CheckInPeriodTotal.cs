using TalleRex.EnterpriseServer.Base.ConnectWise.Api;

namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// The time entries of all employees over a span, with their ConnectWise time and approved time off.
/// </summary>
public class CheckInPeriodTotal
{
    public TimeEntry[] TimeEntries { get; set; }
    public ConnectWiseApiTicketTimeEntry[] ConnectWiseTimeEntries { get; set; }
    public ConnectWiseApiTicketTimeEntry[] ConnectWisePTOTimeEntries { get; set; }
    public ApprovedPtoSpan[] LocalApprovedPto { get; set; }
}
