using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureBackupsProtectedItemReplicationItems")]
public class AzureBackupsProtectedItemReplicationItemsEntity
{
    [Key]
    public int ProtectedItemId { get; set; }

    [ForeignKey("ProtectedItemId")]
    [InverseProperty("AzureBackupsProtectedItemReplicationItems")]
    public virtual AzureBackupsProtectedItemsEntity ProtectedItem { get; set; } = null!;
}
