/*
 * Provisioning states valued 1 to 4; 0 matches no member.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;

public enum StorageProvisioningStatusUi
{
    Succeeded = 1,
    Failed,
    Provisioning,
    Updating
}
