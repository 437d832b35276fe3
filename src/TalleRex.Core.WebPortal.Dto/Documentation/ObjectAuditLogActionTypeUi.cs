/*
 * Audit action on an object: None (0), create, update or delete.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation;

public enum ObjectAuditLogActionTypeUi
{
    None,
    Create,
    Update,
    Delete
}
