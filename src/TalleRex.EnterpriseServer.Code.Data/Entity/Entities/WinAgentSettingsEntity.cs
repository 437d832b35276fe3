/*
 * Maps a named Windows agent settings profile that can form a tree: ParentId points at another
 * profile and InverseParent lists that profile's children. A profile may be tied to a service
 * item. It owns one value row per key in WinAgentSettingsValuesEntity, and devices and Intune app
 * organization rows reference it through their own setting keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("WinAgentSettings")]
public class WinAgentSettingsEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(255)]
    public string Name { get; set; } = null!;

    public int Type { get; set; }

    public int? ItemId { get; set; }

    /// <summary>
    /// Nullable, so a profile with no parent is a root of the tree, and a walk up through Parent
    /// ends at null.
    /// </summary>
    public int? ParentId { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime UpdatedAt { get; set; }

    [ForeignKey("ItemId")]
    [InverseProperty("WinAgentSettings")]
    public virtual ServiceItemsEntity? Item { get; set; }

    [ForeignKey("ParentId")]
    [InverseProperty("InverseParent")]
    public virtual WinAgentSettingsEntity? Parent { get; set; }

    [InverseProperty("Setting")]
    public virtual ICollection<DeviceEntity> Device { get; set; } = new List<DeviceEntity>();

    [InverseProperty("Parent")]
    public virtual ICollection<WinAgentSettingsEntity> InverseParent { get; set; } = new List<WinAgentSettingsEntity>();

    [InverseProperty("Setting")]
    public virtual ICollection<WinAgentSettingsValuesEntity> WinAgentSettingsValues { get; set; } = new List<WinAgentSettingsValuesEntity>();

    /// <summary>
    /// ForeignKey here names SettingId on IntuneAppsOrgsEntity, whose DeviceSetting navigation
    /// points back at this profile.
    /// </summary>
    [ForeignKey("SettingId")]
    [InverseProperty("DeviceSetting")]
    public virtual ICollection<IntuneAppsOrgsEntity> IntuneAppsOrgs { get; set; } = new List<IntuneAppsOrgsEntity>();
}
