/*
 * Maps a stored password record with its owner, audit ids and timestamps, privacy and notification
 * flags, and version text. It also holds three child collections: history rows, access log rows
 * and share history rows. Each child points back here by PasswordId through its Password
 * navigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("Passwords")]
    public class PasswordsEntity
    {
        [Key]
        public int ID { get; set; }
        /// <summary>
        /// UserId, CreatedBy and UpdatedBy are plain integers. This class declares no navigation
        /// for any of them.
        /// </summary>
        public int UserId { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// The datetime column type has coarser precision than .NET DateTime, so values read back
        /// may differ slightly from those written.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime UpdatedDate { get; set; }
        public bool IsPrivate { get; set; }
        public int UpdatedBy { get; set; }
        public int CreatedBy { get; set; }
        [StringLength(512)]
        public string ObjectName { get; set; }
        [StringLength(512)]
        public string Version { get; set; }

        /// <summary>
        /// Nullable, so a row can be saved with no DeletedAt value at all.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime? DeletedAt { get; set; }
        public bool? NotifyOnAccess { get; set; }
        public bool? ContainsMfaSecretKey { get; set; }

        /// <summary>
        /// Each collection starts as an empty list, so a new password can take children without
        /// null checks.
        /// </summary>
        [InverseProperty("Password")]
        public virtual ICollection<PasswordsHistoryEntity> PasswordsHistory { get; set; } = new List<PasswordsHistoryEntity>();
        [InverseProperty("Password")]
        public virtual ICollection<PasswordsLogEntity> PasswordsLog { get; set; } = new List<PasswordsLogEntity>();
        [InverseProperty("Password")]
        public virtual ICollection<PasswordsShareHistoryEntity> PasswordsShareHistory { get; set; } = new List<PasswordsShareHistoryEntity>();
    }
}
