/*
 * Maps the ServicePAMShadowGroup table. Each row belongs to one ServicesEntity through ServiceId
 * and owns a collection of UsersPAMShadowGroupEntity rows that point back through their
 * ServicePAMShadowGroup navigation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("ServicePAMShadowGroup")]
public class ServicePAMShadowGroupEntity
{
    [Key]
    public int Id { get; set; }

    public int ServiceId { get; set; }

    [StringLength(256)]
    public string DisplayName { get; set; }

    public string ShadowGroup { get; set; }

    public bool RequiredAuthentication { get; set; }

    [ForeignKey("ServiceId")]
    [InverseProperty("ServicePAMShadowGroup")]
    public virtual ServicesEntity Service { get; set; }

    /// <summary>
    /// Starts as an empty list, so a new group can take child rows without a null check.
    /// </summary>
    [InverseProperty("ServicePAMShadowGroup")]
    public virtual ICollection<UsersPAMShadowGroupEntity> UsersPAMShadowGroup { get; set; } = new List<UsersPAMShadowGroupEntity>();
}
