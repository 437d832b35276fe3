namespace TalleRex.EnterpriseServer.Base.ObjectAuditLog;

/// <summary>
/// An audit log entry with the content before and after the change.
/// </summary>
public class ObjectAuditLogDetailed
{
    public string PrevContent { get; set; }
    public string Content { get; set; }
    public string Message { get; set; }
    public DateTime CreateDateUtc { get; set; }
    public int ActorId { get; set; }
    public string ActorName { get; set; }
    public bool IsScheduler { get; set; }
}
