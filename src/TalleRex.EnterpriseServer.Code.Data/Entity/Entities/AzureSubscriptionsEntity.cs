using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AzureSubscriptions")]
public class AzureSubscriptionsEntity
{
    [Key]
    public int Id { get; set; }
}
