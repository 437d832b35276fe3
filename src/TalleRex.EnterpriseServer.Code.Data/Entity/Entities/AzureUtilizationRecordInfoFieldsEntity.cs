using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureUtilizationRecordInfoFields")]
public class AzureUtilizationRecordInfoFieldsEntity
{
    [Key]
    public int Id { get; set; }
}
