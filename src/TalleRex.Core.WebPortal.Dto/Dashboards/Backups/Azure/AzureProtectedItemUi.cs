/*
 * One protected item with its id, name, vault and Type, plus one property object for each item
 * kind.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure
{
    public class AzureProtectedItemUi
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string VaultId { get; set; }

        public AzureProtectedItemTypeUi Type { get; set; }

        /// <summary>
        /// Each property object is null by default, and nothing in this class ties which one is
        /// filled to the Type value, so readers must check for null.
        /// </summary>
        public DpmPropertiesUi Dpm { get; set; }

        public VmPropertiesUi Vm { get; set; }

        public BackupAgentPropertiesUi BackupAgent { get; set; }

        public ReplicationItemPropertiesUi ReplicationItem { get; set; }

        public SqlPropertiesUi Sql { get; set; }

        public StoragePropertiesUi Storage { get; set; }

        public AzureFileSharePropertiesUi AzureFileShare { get; set; }

        public Microsoft365BackupPropertiesUi Microsoft365Backup { get; set; }
    }
}
