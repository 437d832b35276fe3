/*
 * Audit log grid row with a long id, actor, message, creation time, and flags for whether details
 * exist and IsScheduler.
 */
namespace TalleRex.Core.WebPortal.Dto.ObjectAuditLog;

public class ObjectAuditLogGridRowUi
{
    public long Id { get; set; }
    public int ActorId { get; set; }
    public string? ActorName { get; set; }
    public string? Message { get; set; }
    public DateTime CreateDate { get; set; }

    public bool HasDetails { get; set; }
    public bool IsScheduler { get; set; }
}
