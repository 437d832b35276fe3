/*
 * Describes one run of a Veeam backup job: its own Guid and its job's Guid, creation and end
 * times, integer result and progress values, and raw log XML, reason and links text.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam
{
    public class BackupJobSessionUi
    {
        public Guid Id { get; set; }
        public Guid JobId { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime EndTime { get; set; }
        public int Result { get; set; }
        public int Progress { get; set; }
        public string LogXml { get; set; }
        public string Reason { get; set; }
        public string Links { get; set; }
    }
}
