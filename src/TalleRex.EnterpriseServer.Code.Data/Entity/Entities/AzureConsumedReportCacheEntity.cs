using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureConsumedReportCache")]
public class AzureConsumedReportCacheEntity
{
    [Key]
    public int Id { get; set; }
}
