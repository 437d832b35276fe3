/*
 * Entity for the AdditionalGroups table: an id, a user id and a group name of at most 255
 * characters, with no declared foreign key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("AdditionalGroups")]
public class AdditionalGroupsEntity
{
    [Key]
    public int ID { get; set; }

    public int UserID { get; set; }

    [StringLength(255)]
    public string GroupName { get; set; }
}
