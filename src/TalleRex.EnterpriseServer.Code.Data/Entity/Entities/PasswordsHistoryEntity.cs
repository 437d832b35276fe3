/*
 * Snapshots a password record at a point in time. Each row copies most PasswordsEntity columns,
 * leaving out ObjectName and DeletedAt. It adds HistoryCreatedDate for when the snapshot was made
 * and PasswordId for the source record.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("PasswordsHistory")]
    public class PasswordsHistoryEntity
    {
        [Key]
        public int ID { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime HistoryCreatedDate { get; set; }
        /// <summary>
        /// The foreign key to the source password. It is distinct from this row's own ID.
        /// </summary>
        public int PasswordId { get; set; }
        public int UserId { get; set; }
        public string Description { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime UpdatedDate { get; set; }
        public bool IsPrivate { get; set; }
        public int UpdatedBy { get; set; }
        public int CreatedBy { get; set; }
        [StringLength(512)]
        public string Version { get; set; }
        public bool? NotifyOnAccess { get; set; }
        public bool? ContainsMfaSecretKey { get; set; }

        /// <summary>
        /// Pairs with the PasswordsHistory collection on PasswordsEntity.
        /// </summary>
        [ForeignKey("PasswordId")]
        [InverseProperty("PasswordsHistory")]
        public virtual PasswordsEntity Password { get; set; }
    }
}
