/*
 * Describes each customer by user id, display name and peer flag, and wraps an array of them with
 * an admin flag that defaults to false.
 */
namespace TalleRex.Core.WebPortal.Dto.AuditLog
{
    public class AuditLogCustomerRow
    {
        public int UserId { get; set; }
        public string? DisplayName { get; set; }
        public bool IsPeer { get; set; }
    }

    public class AuditLogCustomerRows
    {
        public AuditLogCustomerRow[] Customers { get; set; } = [];
        public bool IsAdmin { get; set; } = false;
    }
}
