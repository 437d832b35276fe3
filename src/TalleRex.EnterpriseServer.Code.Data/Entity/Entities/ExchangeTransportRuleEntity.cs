/*
 * Maps an ExchangeTransportRule row, a named, prioritized transport rule that belongs to a service
 * item through ItemID.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#nullable disable

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("ExchangeTransportRule")]
    public class ExchangeTransportRuleEntity
    {
        [Key]
        public int Id { get; set; }
        public int ItemID { get; set; }
        /// <summary>
        /// IdentityGuid is a non-null Guid, so a row saved without setting it stores Guid.Empty.
        /// </summary>
        public Guid IdentityGuid { get; set; }
        [StringLength(512)]
        public string Name { get; set; }
        public int Priority { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// Required makes IsO365 non-null in the database despite its bool? type, so null fails on
        /// save.
        /// </summary>
        [Required]
        public bool? IsO365 { get; set; }

        [ForeignKey("ItemID")]
        [InverseProperty("ExchangeTransportRule")]
        public virtual ServiceItemsEntity Item { get; set; }
    }
}
