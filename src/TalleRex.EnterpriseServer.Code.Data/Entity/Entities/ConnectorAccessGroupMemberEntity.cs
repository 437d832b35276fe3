/*
 * Holds one captured member of a connector's access group under a surrogate Id. The unique index
 * on ConnectionId and AzureObjectId lets an object appear only once per connection.
 * CynedexAccountId is indexed and may stay unset. No navigations are declared, so this class adds
 * no foreign keys.
 */
namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    using Microsoft.EntityFrameworkCore;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("ConnectorAccessGroupMembers")]
    [Index(nameof(ConnectionId), nameof(AzureObjectId), Name = "ConnectorAccessGroupMembers_Connection_Object_IX", IsUnique = true)]
    [Index(nameof(CynedexAccountId), Name = "ConnectorAccessGroupMembers_CynedexAccountId_IX")]
    public class ConnectorAccessGroupMemberEntity
    {
        [Key]
        public int Id { get; set; }

        public int ConnectionId { get; set; }

        [Required]
        [MaxLength(64)]
        public string AzureObjectId { get; set; }

        [MaxLength(320)]
        public string UserPrincipalName { get; set; }

        public int? CynedexAccountId { get; set; }

        public DateTimeOffset CapturedAt { get; set; }

    }
}
