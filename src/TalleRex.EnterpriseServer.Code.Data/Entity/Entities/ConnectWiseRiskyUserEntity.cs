/*
 * Maps a ConnectWiseRiskyUser row, tying a risky user Guid and a ticket number to one
 * ExchangeOrganizationsEntity item through ItemId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ConnectWiseRiskyUser")]
    public class ConnectWiseRiskyUserEntity
    {
        [Key]
        public int Id { get; set; }
        public int ItemId { get; set; }
        public int TicketId { get; set; }
        public Guid RiskyUserId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// InverseProperty pairs this reference with
        /// ExchangeOrganizationsEntity.ConnectWiseRiskyUser so EF builds one relationship, not two.
        /// </summary>
        [ForeignKey("ItemId")]
        [InverseProperty("ConnectWiseRiskyUser")]
        public virtual ExchangeOrganizationsEntity Item { get; set; }
    }
}
