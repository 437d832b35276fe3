/*
 * Maps a settings key name shared by agent settings values and applications. The unique index on
 * Name allows each name only once, so a lookup by name returns at most one row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Index("Name", Name = "UQ_WinAgentSettingsKeys_Name", IsUnique = true)]
[Table("WinAgentSettingsKeys")]
public class WinAgentSettingsKeysEntity
{
    [Key]
    public int Id { get; set; }

    [StringLength(255)]
    public string Name { get; set; } = null!;

    /// <summary>
    /// Applications refer to a key through their WinAgentSettingsKey navigation, which is separate
    /// from the per-profile values.
    /// </summary>
    [InverseProperty("WinAgentSettingsKey")]
    public virtual ICollection<ApplicationsEntity> Applications { get; set; } = new List<ApplicationsEntity>();

    [InverseProperty("Key")]
    public virtual ICollection<WinAgentSettingsValuesEntity> WinAgentSettingsValues { get; set; } = new List<WinAgentSettingsValuesEntity>();
}
