namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// A request for paid time off from DateFrom to DateTo, and its approval.
/// </summary>
public class PtoRequest
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string UserFirstName { get; set; }
    public string UserLastName { get; set; }
    public DateTime DateFrom { get; set; }
    public DateTime DateTo { get; set; }
    public string Reason { get; set; }
    public PtoRequestStatus Status { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime? UpdatedDate { get; set; }
    public int? ApprovedBy { get; set; }
    public string ApprovedByFullName { get; set; }
    public DateTime? ApprovedDate { get; set; }
    public string Comment { get; set; }
    public string OnCallSwapArrangement { get; set; }
}
