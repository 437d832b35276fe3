/*
 * Maps the SharepointOnlineOneDriveShortcuts table. Each shortcut belongs to one
 * ExchangeOrganizationsEntity through OrgItemId. It is the parent of three child sets: overrides,
 * per-user entries and sync statuses. Each child points back through its own ShortcutId and
 * Shortcut navigation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SharepointOnlineOneDriveShortcuts")]
public class SharepointOnlineOneDriveShortcutsEntity
{
    [Key]
    public int Id { get; set; }

    public int OrgItemId { get; set; }

    [StringLength(512)]
    public string SiteUrl { get; set; }

    public Guid? ListId { get; set; }

    [StringLength(512)]
    public string ListName { get; set; }

    [StringLength(256)]
    public string Name { get; set; }

    public DateTime? DeletedAt { get; set; }

    [ForeignKey("OrgItemId")]
    [InverseProperty("SharepointOnlineOneDriveShortcuts")]
    public virtual ExchangeOrganizationsEntity OrgItem { get; set; }

    /// <summary>
    /// Each child collection starts empty, so a new shortcut can take child rows without a null
    /// check. Because the collections are virtual, EF Core lazy-loading proxies can fill them when
    /// that feature is enabled.
    /// </summary>
    [InverseProperty("Shortcut")]
    public virtual ICollection<SharepointOnlineOneDriveShortcutOverrideEntity> SharepointOnlineOneDriveShortcutOverride { get; set; } = new List<SharepointOnlineOneDriveShortcutOverrideEntity>();

    [InverseProperty("Shortcut")]
    public virtual ICollection<SharepointOnlineOneDriveShortcutUsersEntity> SharepointOnlineOneDriveShortcutUsers { get; set; } = new List<SharepointOnlineOneDriveShortcutUsersEntity>();

    [InverseProperty("Shortcut")]
    public virtual ICollection<SharepointOnlineOneDriveShortcutSyncStatusEntity> SharepointOnlineOneDriveShortcutSyncStatus { get; set; } = new List<SharepointOnlineOneDriveShortcutSyncStatusEntity>();
}
