/*
 * Holds one value per settings profile and key. The composite primary key (SettingId, KeyId)
 * rejects a second row for the same pair, and each row links to its WinAgentSettingsEntity and
 * WinAgentSettingsKeysEntity.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[PrimaryKey("SettingId", "KeyId")]
[Table("WinAgentSettingsValues")]
public class WinAgentSettingsValuesEntity
{
    [Key]
    public int SettingId { get; set; }

    [Key]
    public int KeyId { get; set; }

    /// <summary>
    /// Required, unlike the nullable VALUE column on the keyless decrypted shape.
    /// </summary>
    public string Value { get; set; } = null!;

    public bool? AllowUserControl { get; set; }

    [ForeignKey("KeyId")]
    [InverseProperty("WinAgentSettingsValues")]
    public virtual WinAgentSettingsKeysEntity Key { get; set; } = null!;

    [ForeignKey("SettingId")]
    [InverseProperty("WinAgentSettingsValues")]
    public virtual WinAgentSettingsEntity Setting { get; set; } = null!;
}
