/*
 * Carries only an optional item name, with no other fields.
 */
namespace TalleRex.Core.WebPortal.Dto.AuditLog
{
    public class AuditLogItemUi
    {
        public string? ItemName { get; set; }
    }
}
