/*
 * Maps a free-text comment stored against an external IP address for an item, with created and
 * optional last-seen times. No index or relationship is declared, so ItemID is a plain int here.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("UnallocatedIPAddressComment")]
    public partial class UnallocatedIPAddressCommentEntity
    {
        [Key]
        public int ID { get; set; }
        public int ItemID { get; set; }
        /// <summary>
        /// Unicode(false) maps the column to a non-Unicode varchar of at most 50 characters.
        /// </summary>
        [Unicode(false)]
        [StringLength(50)]
        public string? ExternalIP { get; set; }
        /// <summary>
        /// The ntext column type has no length cap in this mapping.
        /// </summary>
        [Column(TypeName = "ntext")]
        public string? Comments { get; set; }
        /// <summary>
        /// Null when no last-seen time has been recorded. Like CreatedDate it is a zone-less
        /// datetime.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime? LastSeen { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }
    }
}
