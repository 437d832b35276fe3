/*
 * Maps a ConnectWiseSecurityRecommendation row that links a recommendation identifier string to a
 * ticket number for one ExchangeOrganizationsEntity item.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ConnectWiseSecurityRecommendation")]
    public class ConnectWiseSecurityRecommendationEntity
    {
        [Key]
        public int Id { get; set; }
        public int ItemId { get; set; }
        public int TicketId { get; set; }
        /// <summary>
        /// Limited to 512 characters; a longer value fails the StringLength check and does not fit
        /// the column.
        /// </summary>
        [StringLength(512)]
        public string WindowsDefenderRecommendationId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }

        [ForeignKey("ItemId")]
        [InverseProperty("ConnectWiseSecurityRecommendation")]
        public virtual ExchangeOrganizationsEntity Item { get; set; }
    }
}
