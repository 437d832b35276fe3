/*
 * Maps a ManageEngineSdpConnectWiseTicket row that pairs a long RequestId with an int TicketId and
 * adds timestamps and a closed flag. The row optionally belongs to an organization row through
 * ItemId and owns a collection of note rows that reference it.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ManageEngineSdpConnectWiseTicket")]
    public class ManageEngineSdpConnectWiseTicketEntity
    {
        [Key]
        public int Id { get; set; }
        public long RequestId { get; set; }
        public int TicketId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime MostRecentUpdateDateUtc { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// Nullable int, so the Item relationship is optional and a ticket row can exist with no
        /// organization.
        /// </summary>
        public int? ItemId { get; set; }
        public bool IsTicketClosed { get; set; }

        [ForeignKey("ItemId")]
        [InverseProperty("ManageEngineSdpConnectWiseTicket")]
        public virtual ExchangeOrganizationsEntity Item { get; set; }
        [InverseProperty("ManageEngineSdpConnectWiseTicket")]
        public virtual ICollection<ManageEngineSdpConnectWiseTicketNoteEntity> ManageEngineSdpConnectWiseTicketNote { get; set; } = new List<ManageEngineSdpConnectWiseTicketNoteEntity>();
    }
}
