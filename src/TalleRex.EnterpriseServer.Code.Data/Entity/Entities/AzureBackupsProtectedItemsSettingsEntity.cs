using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureBackupsProtectedItemsSettings")]
public class AzureBackupsProtectedItemsSettingsEntity
{
    [Key]
    public int Id { get; set; }
}
