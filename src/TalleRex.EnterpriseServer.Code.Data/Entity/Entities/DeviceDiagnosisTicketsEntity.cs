/*
 * Maps a diagnosis ticket for a device. It holds a summary, the first and last analysis ids, open
 * or closed state with dates, the last status check and the ids of report and bundle documents. No
 * foreign keys or navigations are declared, so the id columns are plain integers.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("DeviceId", "IsTicketClosed", Name = "IDX_DeviceDiagnosisTickets_DeviceId_IsTicketClosed")]
    [Table("DeviceDiagnosisTickets")]
    public class DeviceDiagnosisTicketsEntity
    {
        /// <summary>
        /// DatabaseGeneratedOption.None means the database creates no value. The caller sets
        /// TicketId before inserting, and a repeated value violates the primary key.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int TicketId { get; set; }
        public int DeviceId { get; set; }
        public int? OrgItemId { get; set; }
        [StringLength(200)]
        public string Summary { get; set; }
        public int FirstAnalysisId { get; set; }
        public int LastAnalysisId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreatedUtc { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastAppendedUtc { get; set; }
        public bool IsTicketClosed { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? ClosedUtc { get; set; }
        [StringLength(100)]
        public string LastStatusName { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime? LastStatusCheckedUtc { get; set; }
        public int? ReportDocumentId { get; set; }
        public int? BundleDocumentId { get; set; }
        [StringLength(400)]
        public string AttachmentOutcome { get; set; }
    }
}
