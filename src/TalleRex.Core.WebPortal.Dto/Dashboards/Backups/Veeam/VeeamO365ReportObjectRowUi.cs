/*
 * Forms one row of a Veeam O365 report: the object's type, name, Veeam id and optional last-seen
 * date, its report category and result, and the user, device and organization it belongs to, with
 * heartbeat, connect status and ScreenConnect fields.
 */
using System;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    public class VeeamO365ReportObjectRowUi
    {
        public int Id { get; set; }

        public int OrgItemId { get; set; }
        public string UserName { get; set; }
        public DateTime LastHeartbeat { get; set; }
        public int DeviceId { get; set; }
        public Guid DeviceGuid { get; set; }
        public int PackageId { get; set; }
        public string DeviceName { get; set; }
        public bool ScreenConnectIntegrationEnabled { get; set; }
        public string ScreenConnectId { get; set; }
        public DeviceConnectStatusUi DeviceConnectStatus { get; set; }
        public VeeamO365ObjectTypeUi ObjectType { get; set; }
        public string ObjectName { get; set; }
        public string VeeamObjectId { get; set; }
        public DateTime? LastSeenDate { get; set; }
        public BackupReportObjectCategoryUi Category { get; set; }
        public BackupReportEventResultTypeUi Result { get; set; }
        /// <summary>
        /// Not nullable here, unlike the threshold of the same name on
        /// BackupReportObjectHistoryItemUi, so an unset value reads as 0.
        /// </summary>
        public int MaxLastSeenDaysCount { get; set; }
        /// <summary>
        /// CategoryStr, ResultStr and LastSeenDaysCountStr are independent strings; nothing here
        /// keeps them in step with Category, Result or LastSeenDate, so whoever fills a row must
        /// set both forms.
        /// </summary>
        public string CategoryStr { get; set; }
        public string ResultStr { get; set; }
        public string LastSeenDaysCountStr { get; set; }
    }
}
