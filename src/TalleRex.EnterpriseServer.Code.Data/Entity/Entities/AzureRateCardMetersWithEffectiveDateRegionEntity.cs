using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureRateCardMetersWithEffectiveDateRegion")]
public class AzureRateCardMetersWithEffectiveDateRegionEntity
{
    [Key]
    public int Id { get; set; }
}
