/*
 * Pairs an item id with its optional name for the audit log.
 */
namespace TalleRex.Core.WebPortal.Dto.AuditLog
{
    public class AuditLogCustomerOrganizationRow
    {
        public int ItemId { get; set; }
        public string? ItemName { get; set; }
    }
}
