using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ExchangeRetentionPolicyTags")]
public class ExchangeRetentionPolicyTagsEntity
{
    [Key]
    public int TagID { get; set; }
}
