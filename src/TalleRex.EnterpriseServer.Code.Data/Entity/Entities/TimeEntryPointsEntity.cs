/*
 * Maps a single dated time point under a time entry, with optional comment, IP address and editor.
 * Each point carries its own links through TimeEntryLinks. It also has a check-in approval request
 * reached through CheckInApprovalRequests. Points are indexed by TimeEntryId, so loading all
 * points of one entry uses that index.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("TimeEntryId", Name = "IX_TimeEntryPoints")]
    [Table("TimeEntryPoints")]
    public partial class TimeEntryPointsEntity
    {
        [Key]
        public int Id { get; set; }
        public int TimeEntryId { get; set; }
        public int Type { get; set; }
        public DateTimeOffset Date { get; set; }
        public string? Comment { get; set; }
        public int Site { get; set; }
        /// <summary>
        /// Nullable with no length cap in this mapping.
        /// </summary>
        public string? IpAddress { get; set; }
        public int? EditorId { get; set; }
        public DateTimeOffset LastUpdated { get; set; }

        /// <summary>
        /// Reference navigation, paired with a TimeEntryPoint property on
        /// CheckInApprovalRequestsEntity. It stays null until loaded, or when no request exists,
        /// despite the = null! initializer.
        /// </summary>
        [InverseProperty("TimeEntryPoint")]
        public virtual CheckInApprovalRequestsEntity CheckInApprovalRequests { get; set; } = null!;
        [ForeignKey("EditorId")]
        [InverseProperty("TimeEntryPoints")]
        public virtual UsersEntity? Editor { get; set; }
        /// <summary>
        /// Required link to the parent entry, paired with TimeEntriesEntity.TimeEntryPoints.
        /// </summary>
        [ForeignKey("TimeEntryId")]
        [InverseProperty("TimeEntryPoints")]
        public virtual TimeEntriesEntity TimeEntry { get; set; } = null!;
        /// <summary>
        /// Paired with TimeEntryLinksEntity.TimeEntry, whose foreign key TimeEntryId holds this
        /// point's Id.
        /// </summary>
        [InverseProperty("TimeEntry")]
        public virtual ICollection<TimeEntryLinksEntity> TimeEntryLinks { get; set; } = new List<TimeEntryLinksEntity>();
    }
}
