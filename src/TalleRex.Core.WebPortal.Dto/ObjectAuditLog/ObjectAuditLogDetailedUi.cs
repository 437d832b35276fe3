/*
 * Detailed audit log entry with previous and new content, message, creation time, actor id and
 * name, and the IsScheduler flag.
 */
namespace TalleRex.Core.WebPortal.Dto.ObjectAuditLog;

public class ObjectAuditLogDetailedUi
{
    public string? PrevContent { get; set; }
    public string? Content { get; set; }
    public string? Message { get; set; }
    public DateTime CreateDate { get; set; }
    public int ActorId { get; set; }
    public string? ActorName { get; set; }
    public bool IsScheduler { get; set; }
}
