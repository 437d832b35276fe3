/*
 * Maps SharepointOnlineOneDriveShortcutSyncStatus rows, each holding a status code, a message and
 * a last sync time for one user principal name on one shortcut.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("SharepointOnlineOneDriveShortcutSyncStatus")]
public class SharepointOnlineOneDriveShortcutSyncStatusEntity
{
    [Key]
    public int Id { get; set; }

    public int ShortcutId { get; set; }

    [StringLength(256)]
    public string UserPrincipalName { get; set; }

    /// <summary>
    /// Declared as a byte, so only values from 0 to 255 can be stored.
    /// </summary>
    public byte Status { get; set; }

    public string Message { get; set; }

    public DateTime LastSyncDate { get; set; }

    [ForeignKey("ShortcutId")]
    [InverseProperty("SharepointOnlineOneDriveShortcutSyncStatus")]
    public virtual SharepointOnlineOneDriveShortcutsEntity Shortcut { get; set; }
}
