/*
 * Maps a record of a deleted peer that keeps its account, identifier, email and name fields and
 * the deletion time, and lists the check-in history rows that point back to it as their deleted
 * editor.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("DeletedPeers")]
    [Index(nameof(PeerId), Name = "IX_DeletedPeers_PeerId", IsUnique = true)]
    public class DeletedPeersEntity
    {
        public DeletedPeersEntity()
        {
            // An empty list lets check-in history be attached to a new record without a null
            // check.
            CheckInHistory = new List<CheckInHistoryEntity>();
        }

        [Key]
        public int Id { get; set; }
        public int PeerId { get; set; }
        public int AccountId { get; set; }
        [StringLength(256)]
        public string Identifier { get; set; }
        public string Email { get; set; }
        [StringLength(256)]
        public string FirstName { get; set; }
        [StringLength(256)]
        public string LastName { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime DeletedDate { get; set; }

        /// <summary>
        /// Pairs with the DeletedEditor navigation on CheckInHistoryEntity.
        /// </summary>
        [InverseProperty("DeletedEditor")]
        public virtual ICollection<CheckInHistoryEntity> CheckInHistory { get; set; }
    }
}
