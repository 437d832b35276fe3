/*
 * Maps a note row that pairs a TicketNoteId with a long RequestNoteId under one parent ticket,
 * with its last update time and a time-entry flag.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ManageEngineSdpConnectWiseTicketNote")]
    public class ManageEngineSdpConnectWiseTicketNoteEntity
    {
        [Key]
        public int Id { get; set; }
        public int ManageEngineSdpConnectWiseTicketId { get; set; }
        public int TicketNoteId { get; set; }
        public long RequestNoteId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime MostRecentUpdateDateUtc { get; set; }
        public bool IsTimeEntryNote { get; set; }

        /// <summary>
        /// ManageEngineSdpConnectWiseTicketId is non-nullable, so every note must reference an
        /// existing ticket row, and that ticket's note collection is the other side of the link.
        /// </summary>
        [ForeignKey("ManageEngineSdpConnectWiseTicketId")]
        [InverseProperty("ManageEngineSdpConnectWiseTicketNote")]
        public virtual ManageEngineSdpConnectWiseTicketEntity ManageEngineSdpConnectWiseTicket { get; set; }
    }
}
