/*
 * Maps a ticket raised for one baseline policy setting of an ExchangeOrganizationsEntity item,
 * with a closed flag and created and updated timestamps.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ConnectWiseSecurityComplianceBaselinePolicyTicket")]
    public class ConnectWiseSecurityComplianceBaselinePolicyTicketEntity
    {
        [Key]
        public int Id { get; set; }
        public int ItemId { get; set; }
        public int TicketId { get; set; }
        /// <summary>
        /// SettingId is a byte, so it maps to tinyint and holds only values 0 to 255.
        /// </summary>
        public byte SettingId { get; set; }
        public bool IsTicketClosed { get; set; }
        /// <summary>
        /// Both dates use the SQL Server datetime type, which keeps less precision than datetime2.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime UpdatedDate { get; set; }

        [ForeignKey("ItemId")]
        [InverseProperty("ConnectWiseSecurityComplianceBaselinePolicyTicket")]
        public virtual ExchangeOrganizationsEntity Item { get; set; }
    }
}
