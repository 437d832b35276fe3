using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzurePlanUtilizationRecords")]
public class AzurePlanUtilizationRecordsEntity
{
    [Key]
    public int Id { get; set; }
}
