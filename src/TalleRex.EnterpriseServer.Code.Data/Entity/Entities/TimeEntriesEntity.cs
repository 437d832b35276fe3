/*
 * Maps a time entry for an account, holding a start, an optional end and the individual time
 * points recorded under it. The non-unique index on AccountId and Type speeds lookups by account,
 * or by account and type. An account may hold many entries of the same type. Each
 * TimeEntryPointsEntity row references an entry through its TimeEntryId.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Index("AccountId", "Type", Name = "IX_TimeEntries")]
    [Table("TimeEntries")]
    public partial class TimeEntriesEntity
    {
        [Key]
        public int Id { get; set; }
        public int AccountId { get; set; }
        public int Type { get; set; }
        public DateTimeOffset StartDate { get; set; }
        /// <summary>
        /// Null while the entry has no end recorded.
        /// </summary>
        public DateTimeOffset? EndDate { get; set; }
        /// <summary>
        /// Nullable, so the Editor relationship is optional. A row without an editor saves with
        /// null here.
        /// </summary>
        public int? EditorId { get; set; }
        public DateTimeOffset LastUpdated { get; set; }

        [ForeignKey("AccountId")]
        [InverseProperty("TimeEntries")]
        public virtual ExchangeAccountsEntity Account { get; set; } = null!;
        /// <summary>
        /// Optional because EditorId is nullable. It stays null when no editor is set or when it is
        /// not loaded.
        /// </summary>
        [ForeignKey("EditorId")]
        [InverseProperty("TimeEntries")]
        public virtual UsersEntity? Editor { get; set; }
        [InverseProperty("TimeEntry")]
        public virtual ICollection<TimeEntryPointsEntity> TimeEntryPoints { get; set; } = new List<TimeEntryPointsEntity>();
    }
}
