namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// Who approved (locked) an employee's week, and when.
/// </summary>
public class WeekApprovalInfo
{
    public int? ApprovedBy { get; set; }
    public DateTime? ApprovedDate { get; set; }
}
