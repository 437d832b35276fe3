using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>One rate of a rate card's meter: the price per unit from a quantity on (the rate card's MeterRates).</summary>
[Table("AzureRateCardMeterRates")]
public class AzureRateCardMeterRatesEntity
{
    [Key]
    public int Id { get; set; }
    public int MeterId { get; set; }
    [Column(TypeName = "decimal(18, 4)")]
    public decimal Quantity { get; set; }
    [Column(TypeName = "decimal(18, 8)")]
    public decimal Rate { get; set; }
}
