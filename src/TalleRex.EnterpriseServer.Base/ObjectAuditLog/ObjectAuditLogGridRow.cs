namespace TalleRex.EnterpriseServer.Base.ObjectAuditLog;

/// <summary>
/// One row of an object's audit log.
/// </summary>
public class ObjectAuditLogGridRow
{
    public long Id { get; set; }
    public int ActorId { get; set; }
    public string ActorName { get; set; }
    public string Message { get; set; }
    public DateTime CreateDateUtc { get; set; }
    public bool HasDetails { get; set; }
    public bool IsScheduler { get; set; }
}
