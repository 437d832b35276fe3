using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureDefenderRecommendationThreats")]
public class AzureDefenderRecommendationThreatsEntity
{
    [Key]
    public int Id { get; set; }
}
