using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureDefenderRecommendation")]
public class AzureDefenderRecommendationEntity
{
    [Key]
    public int Id { get; set; }
}
