using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureRateCards")]
public class AzureRateCardsEntity
{
    [Key]
    public int Id { get; set; }
}
