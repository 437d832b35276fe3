/*
 * A join row linking a user to a ServicePAMShadowGroupEntity. The user and the group each list
 * these links in their UsersPAMShadowGroup collections.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("UsersPAMShadowGroup")]
public class UsersPAMShadowGroupEntity
{
    /// <summary>
    /// The surrogate Id is the key, so this model does not make the pair of UserId and
    /// ServicePAMShadowGroupId a key.
    /// </summary>
    [Key]
    public int Id { get; set; }

    public int UserId { get; set; }

    public int ServicePAMShadowGroupId { get; set; }

    [ForeignKey("ServicePAMShadowGroupId")]
    [InverseProperty("UsersPAMShadowGroup")]
    public virtual ServicePAMShadowGroupEntity ServicePAMShadowGroup { get; set; } = null!;

    [ForeignKey("UserId")]
    [InverseProperty("UsersPAMShadowGroup")]
    public virtual UsersEntity User { get; set; } = null!;
}
