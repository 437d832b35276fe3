/*
 * Maps a typed link row that belongs to one time entry point. The non-unique index on TimeEntryId
 * lets a point carry several links.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("TimeEntryId", Name = "IX_TimeEntryLinks")]
    [Table("TimeEntryLinks")]
    public partial class TimeEntryLinksEntity
    {
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// Despite the name, the foreign key points at TimeEntryPointsEntity.Id, not at a
        /// TimeEntriesEntity row. The TimeEntry navigation below is typed TimeEntryPointsEntity.
        /// </summary>
        public int TimeEntryId { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// Nullable, so a link can be stored with only its Type.
        /// </summary>
        public int? Value { get; set; }

        [ForeignKey("TimeEntryId")]
        [InverseProperty("TimeEntryLinks")]
        public virtual TimeEntryPointsEntity TimeEntry { get; set; } = null!;
    }
}
