namespace TalleRex.EnterpriseServer.Base.Documentation.Confirmation;

/// <summary>
/// What the approver sees of an access request: who asks, for which item, why, and how it was
/// reviewed.
/// </summary>
public class ConfirmModel
{
    public int ID { get; set; }
    public string Password { get; set; }
    public bool IsExpired { get; set; }
    public string AccessRequestUser { get; set; }
    public string TypeOfViewItem { get; set; }
    public string ItemOwner { get; set; }
    public string ItemValue { get; set; }
    public List<ConfirmModelTag> Tags { get; set; } = new List<ConfirmModelTag>();
    public string Comment { get; set; }
    public string IPAddress { get; set; }
    public DateTime? ReviewedAt { get; set; }
    public string? ReviewedBy { get; set; }
    public bool? ReviewedResult { get; set; }
}
