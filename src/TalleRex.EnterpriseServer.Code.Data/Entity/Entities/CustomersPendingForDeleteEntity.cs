/*
 * Maps one tenant queued for deletion, keyed by its tenant Guid so each tenant appears at most
 * once, with the time deletion started and a name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("CustomersPendingForDelete")]
    public class CustomersPendingForDeleteEntity
    {
        [Key]
        public Guid TenantId { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime StartDeleteTime { get; set; }
        [StringLength(128)]
        public string Name { get; set; }
    }
}
