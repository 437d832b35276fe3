/*
 * Protection states of Azure storage, numbered from 1, so a default 0 matches none of them.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure
{
    public enum StorageProtectionStatusUi
    {
        ProtectionConfigured = 1,
        ProtectionStopped,
        ConfiguringProtection,
        ConfiguringProtectionFailed,
        SoftDeleted,
        SoftDeleting
    }
}
