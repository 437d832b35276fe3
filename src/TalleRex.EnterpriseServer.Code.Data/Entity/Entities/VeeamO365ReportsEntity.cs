/*
 * Maps one report row per evaluated object for a device. It copies the object's type, name and
 * Veeam identifier as plain columns instead of linking to VeeamO365ObjectsEntity. It stores the
 * thresholds MaxLastSeenDaysCount and MinRpoDaysAllowed next to the measured day counts, so a row
 * can be read without joins.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("VeeamO365Reports")]
public class VeeamO365ReportsEntity
{
    [Key]
    public int Id { get; set; }

    /// <summary>
    /// CreatedAt is required, unlike the other dates in this row.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime CreatedAt { get; set; }

    public int ObjectType { get; set; }

    [StringLength(512)]
    public string ObjectName { get; set; } = null!;

    [StringLength(2048)]
    public string VeeamObjectId { get; set; } = null!;

    public int Category { get; set; }

    public int Result { get; set; }

    public int MaxLastSeenDaysCount { get; set; }

    public int MinRpoDaysAllowed { get; set; }

    /// <summary>
    /// The last-seen and last-backup dates and their day counts are all nullable, so an object with
    /// no recorded backup can still have a report row.
    /// </summary>
    [Column(TypeName = "datetime")]
    public DateTime? LastSeenDate { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? LastBackupDate { get; set; }

    public int DeviceId { get; set; }

    public int? LastSeenDaysCount { get; set; }

    public int? LastBackupDaysCount { get; set; }

    [ForeignKey("DeviceId")]
    [InverseProperty("VeeamO365Reports")]
    public virtual DeviceEntity Device { get; set; } = null!;
}
