using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureRateCardMeterTags")]
public class AzureRateCardMeterTagsEntity
{
    [Key]
    public int Id { get; set; }
}
