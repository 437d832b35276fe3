/*
 * Reports statistics for one item: its item count, sizes in whole megabytes, and last logon,
 * logoff, access and modification times.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer
{
    /// <summary>
    /// Ui model of statistics of exchange item
    /// </summary>
    public class ExchangeItemStatisticsUi
    {
        public string ItemName { get; set; }
        public int TotalItems { get; set; }
        public int TotalSizeMB { get; set; }
        /// <summary>
        /// These times are non-nullable DateTime, so a missing value reads as DateTime.MinValue.
        /// </summary>
        public DateTime LastLogon { get; set; }
        public DateTime LastLogoff { get; set; }
        public DateTime LastAccessTime { get; set; }
        public DateTime LastModificationTime { get; set; }
        public int LitigationHoldTotalSizeMb { get; set; }
        public int ArchivingTotalSizeMb { get; set; }
    }
}
