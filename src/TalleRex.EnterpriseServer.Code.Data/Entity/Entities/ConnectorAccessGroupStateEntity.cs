/*
 * Stores one access group check result per connection. Because of DatabaseGeneratedOption.None, EF
 * Core does not treat the int key as an identity column. The caller must therefore supply
 * ConnectionId, and a second row for the same connection conflicts.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("ConnectorAccessGroupState")]
    public class ConnectorAccessGroupStateEntity
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int ConnectionId { get; set; }

        [Required]
        [MaxLength(64)]
        public string GroupId { get; set; }

        public int Status { get; set; }

        [MaxLength(2000)]
        public string Message { get; set; }

        public DateTimeOffset CheckedAt { get; set; }

    }
}
