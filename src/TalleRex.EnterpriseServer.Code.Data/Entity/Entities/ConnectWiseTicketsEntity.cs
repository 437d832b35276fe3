/*
 * Maps a ConnectWiseTickets row keyed by the ticket number itself, holding a device id, a type
 * code, status text and a closed flag, with no navigation properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ConnectWiseTickets")]
    public class ConnectWiseTicketsEntity
    {
        [Key]
        public int TicketId { get; set; }
        public int DeviceId { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// DateTimeOffset keeps the offset with the time, unlike the datetime columns used by the
        /// other ticket link tables.
        /// </summary>
        public DateTimeOffset CreatedDate { get; set; }
        [StringLength(50)]
        public string Status { get; set; }
        public bool IsTicketClosed { get; set; }
    }
}
