/*
 * One audit object kind, OrganizationUser = 1; 0 has no name.
 */
namespace TalleRex.Core.WebPortal.Dto.ObjectAuditLog;

public enum ObjectAuditLogObjectTypeUi
{
    OrganizationUser = 1
}
