using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureOffers")]
public class AzureOffersEntity
{
    [Key]
    public int Id { get; set; }
}
