namespace TalleRex.EnterpriseServer.Base.ConnectWise.Api;

/// <summary>
/// The tenant's ConnectWise ticket status names, grouped by the kind of status the customer portal sorts tickets
/// by (closed, scheduled, waiting, new, in progress).
/// </summary>
public class ConnectWiseApiCustomerTicketTaxonomy
{
    public string[] ClosedStatuses { get; set; }
    public string[] ScheduledStatuses { get; set; }
    public string[] WaitingStatuses { get; set; }
    public string[] NewStatuses { get; set; }
    public string[] InProgressStatuses { get; set; }
}
