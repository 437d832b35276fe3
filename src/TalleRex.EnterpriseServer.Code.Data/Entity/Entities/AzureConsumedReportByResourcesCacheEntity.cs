using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureConsumedReportByResourcesCache")]
public class AzureConsumedReportByResourcesCacheEntity
{
    [Key]
    public int Id { get; set; }
}
