using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureRateCardMeters")]
public class AzureRateCardMetersEntity
{
    [Key]
    public int Id { get; set; }
}
