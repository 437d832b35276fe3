using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureRateCardMeterRates")]
public class AzureRateCardMeterRatesEntity
{
    [Key]
    public int Id { get; set; }
}
