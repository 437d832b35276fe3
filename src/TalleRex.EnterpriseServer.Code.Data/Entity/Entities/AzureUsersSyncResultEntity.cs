using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureUsersSyncResult")]
public class AzureUsersSyncResultEntity
{
    [Key]
    public int Id { get; set; }
}
