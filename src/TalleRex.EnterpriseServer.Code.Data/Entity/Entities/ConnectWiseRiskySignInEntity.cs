/*
 * Maps one row of the ConnectWiseRiskySignIn table, linking a risky sign-in identifier string to a
 * ticket number for one ExchangeOrganizationsEntity item.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ConnectWiseRiskySignIn")]
    public class ConnectWiseRiskySignInEntity
    {
        [Key]
        public int Id { get; set; }
        public int ItemId { get; set; }
        public int TicketId { get; set; }
        [StringLength(128)]
        public string RiskySignInId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// ItemId is the foreign key, and InverseProperty pairs this reference with the
        /// ConnectWiseRiskySignIn navigation on ExchangeOrganizationsEntity so EF builds one
        /// relationship.
        /// </summary>
        [ForeignKey("ItemId")]
        [InverseProperty("ConnectWiseRiskySignIn")]
        public virtual ExchangeOrganizationsEntity Item { get; set; }
    }
}
