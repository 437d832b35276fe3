/*
 * One backup report row joining a backed-up object with its device: object and device ids,
 * connection state and error, last seen and last backup dates, copy counts, and result text. The
 * using brings in DeviceConnectStatusUi from the devices namespace.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    public class VeeamReportObjectRow
    {
        /// <summary>
        /// ObjectId is a Guid while Id and OrgItemId are integers; each is assigned separately.
        /// </summary>
        public Guid ObjectId { get; set; }

        public int Id { get; set; }

        public int OrgItemId { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// LastHeartbeat is non-nullable and defaults to DateTime.MinValue, unlike LastSeenDate and
        /// LastBackupDate, which stay null when unset.
        /// </summary>
        public DateTime LastHeartbeat { get; set; }

        public int DeviceId { get; set; }

        public Guid DeviceGuid { get; set; }

        public int PackageId { get; set; }

        public string DeviceName { get; set; }

        public bool ScreenConnectIntegrationEnabled { get; set; }
    
        public string ScreenConnectId { get; set; }

        public DeviceConnectStatusUi DeviceConnectStatus { get; set; }

        public string ConnectError { get; set; }

        public string ObjectName { get; set; }

        public DateTime? LastSeenDate { get; set; }

        public string SuccessCopiesCountStr { get; set; }

        public string WarningCopiesCount { get; set; }

        public string ErrorCopiesCount { get; set; }

        public DateTime? LastBackupDate { get; set; }

        /// <summary>
        /// Day counts are strings, so any text can land here and values must be parsed before any
        /// arithmetic.
        /// </summary>
        public string NumberOfDaysSinceLastSeen { get; set; }

        public string NumberOfDaysSinceLastBackup { get; set; }

        public string ResultStr { get; set; }
    
        public string ResultReason { get; set; }
        
        public string ReasonStr { get; set; }

        public string Notes { get; set; }

        public string StatusStr { get; set; }

        /// <summary>
        /// Name is separate from ObjectName and DeviceName; nothing here fills one from another.
        /// </summary>
        public string Name { get; set; }
    }
}
