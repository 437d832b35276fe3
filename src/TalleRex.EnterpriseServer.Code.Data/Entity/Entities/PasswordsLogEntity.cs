/*
 * Logs one entry against a password: who (UserId), when (CreatedDate) and a free-text comment. The
 * entry is linked to the password through PasswordId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("PasswordsLog")]
    public class PasswordsLogEntity
    {
        [Key]
        public int ID { get; set; }
        public int PasswordId { get; set; }
        public int UserId { get; set; }

        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Pairs with the PasswordsLog collection on PasswordsEntity.
        /// </summary>
        [ForeignKey("PasswordId")]
        [InverseProperty("PasswordsLog")]
        public virtual PasswordsEntity Password { get; set; }
    }
}
