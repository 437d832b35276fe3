/*
 * Describes an application by name, version and vendor. It can be tied to a
 * WinAgentSettingsKeysEntity, and it links to its blocked-update records and to the devices that
 * refer to it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("Applications")]
public class ApplicationsEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(512)]
    public string Name { get; set; }

    [StringLength(256)]
    public string Version { get; set; }

    [StringLength(512)]
    public string Vendor { get; set; }

    public int? WinAgentSettingsKeyId { get; set; }

    /// <summary>
    /// WinAgentSettingsKeyId is nullable, so an application can exist without a settings key.
    /// </summary>
    [ForeignKey(nameof(WinAgentSettingsKeyId))]
    [InverseProperty("Applications")]
    public virtual WinAgentSettingsKeysEntity WinAgentSettingsKey { get; set; }

    [InverseProperty("Application")]
    public virtual ICollection<ApplicationsWithBlockedUpdatesEntity> ApplicationsWithBlockedUpdates { get; set; } = new List<ApplicationsWithBlockedUpdatesEntity>();

    /// <summary>
    /// The ForeignKey names an ApplicationId column on DeviceEntity, so each device points to at
    /// most one application while one application can have many devices.
    /// </summary>
    [ForeignKey("ApplicationId")]
    [InverseProperty("Application")]
    public virtual ICollection<DeviceEntity> Device { get; set; } = new List<DeviceEntity>();
}
