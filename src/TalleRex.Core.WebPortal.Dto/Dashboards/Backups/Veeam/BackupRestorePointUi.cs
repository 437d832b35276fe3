/*
 * Holds one restore point as plain settable properties with no logic: its own, storage, object and
 * job identifiers, corruption and consistency flags, raw integer State, Type and Alg codes,
 * creation time and approximate size.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    /// <summary>
    /// One restore point. IsCorrupted and IsRecheckCorrupted are kept as separate flags.
    /// </summary>
    public class BackupRestorePointUi
    {
        public Guid Id { get; set; }
        public Guid StorageId { get; set; }
        public Guid ObjectId { get; set; }
        public bool IsCorrupted { get; set; }
        public bool IsConsistent { get; set; }
        public int State { get; set; }
        public int Type { get; set; }
        public int Alg { get; set; }
        public bool IsRecheckCorrupted { get; set; }
        public DateTime CreationTime { get; set; }
        /// <summary>
        /// Stored as a long, so sizes beyond the int range still fit.
        /// </summary>
        public long ApproxSize { get; set; }
        public Guid JobId { get; set; }
        public string ObjectName { get; set; }
        public string Links { get; set; }
    }
}
