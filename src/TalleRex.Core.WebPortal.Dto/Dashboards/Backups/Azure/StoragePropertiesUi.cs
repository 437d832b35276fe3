/*
 * Storage details: a name, restorable time ranges, and protection and provisioning status values.
 */
namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure
{
    public class StoragePropertiesUi
    {
        public string Name { get; set; }

        /// <summary>
        /// Null until assigned; there is no empty-array default.
        /// </summary>
        public StorageRestorableTimeRangeUi[] RestorableTimeRanges { get; set; }

        public StorageProtectionStatusUi ProtectionStatus { get; set; }

        public StorageProvisioningStatusUi ProvisioningStatus { get; set; }
    }
}
