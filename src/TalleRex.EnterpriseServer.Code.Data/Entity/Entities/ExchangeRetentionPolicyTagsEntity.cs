using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>A retention tag of an organization (ItemID 0: a global tag that every organization sees).</summary>
[Table("ExchangeRetentionPolicyTags")]
public class ExchangeRetentionPolicyTagsEntity
{
    [Key]
    public int TagID { get; set; }

    public int ItemID { get; set; }

    [StringLength(255)]
    public string TagName { get; set; } = "";

    public int TagType { get; set; }

    public int AgeLimitForRetention { get; set; }

    public int RetentionAction { get; set; }
}
