/*
 * Maps a NotificationGroups row owned by a UserId. Its three collections each rely on a
 * NotificationGroupId property on DeviceEntity, ScheduleEntity and UsersEntity, paired with their
 * NotificationGroup navigation.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("NotificationGroups")]
public class NotificationGroupsEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(255)]
    public string Name { get; set; }

    [StringLength(500)]
    public string Description { get; set; }

    public int UserId { get; set; }

    [ForeignKey("NotificationGroupId")]
    [InverseProperty("NotificationGroup")]
    public virtual ICollection<DeviceEntity> Device { get; set; } = new List<DeviceEntity>();

    [ForeignKey("NotificationGroupId")]
    [InverseProperty("NotificationGroup")]
    public virtual ICollection<ScheduleEntity> Schedule { get; set; } = new List<ScheduleEntity>();

    /// <summary>
    /// User holds every user row whose NotificationGroupId equals this group's Id, not a single
    /// owner, and it is separate from the UserId above.
    /// </summary>
    [ForeignKey("NotificationGroupId")]
    [InverseProperty("NotificationGroup")]
    public virtual ICollection<UsersEntity> User { get; set; } = new List<UsersEntity>();
}
