using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureBackupsProtectedItems")]
public class AzureBackupsProtectedItemsEntity
{
    [Key]
    public int Id { get; set; }

    [InverseProperty("ProtectedItem")]
    public virtual AzureBackupsProtectedItemAzureFileSharesEntity? AzureBackupsProtectedItemAzureFileShares { get; set; }

    [InverseProperty("ProtectedItem")]
    public virtual AzureBackupsProtectedItemBackupAgentsEntity? AzureBackupsProtectedItemBackupAgents { get; set; }

    [InverseProperty("ProtectedItem")]
    public virtual AzureBackupsProtectedItemDpmsEntity? AzureBackupsProtectedItemDpms { get; set; }

    [InverseProperty("ProtectedItem")]
    public virtual AzureBackupsProtectedItemMicrosoft365BackupsEntity? AzureBackupsProtectedItemMicrosoft365Backups { get; set; }

    [InverseProperty("ProtectedItem")]
    public virtual AzureBackupsProtectedItemReplicationItemsEntity? AzureBackupsProtectedItemReplicationItems { get; set; }

    [InverseProperty("ProtectedItem")]
    public virtual AzureBackupsProtectedItemSqlsEntity? AzureBackupsProtectedItemSqls { get; set; }

    [InverseProperty("ProtectedItem")]
    public virtual AzureBackupsProtectedItemStorageEntity? AzureBackupsProtectedItemStorage { get; set; }

    [InverseProperty("ProtectedItem")]
    public virtual AzureBackupsProtectedItemVmsEntity? AzureBackupsProtectedItemVms { get; set; }
}
