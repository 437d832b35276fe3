/*
 * A keyless, read-only shape of setting values per profile and key. EF Core does not track keyless
 * types, so rows cannot be saved back through it.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Keyless]
[Table("WinAgentSettingsValuesDecrypted")]
public class WinAgentSettingsValuesDecryptedEntity
{
    public int SettingId { get; set; }

    public int KeyId { get; set; }

    public bool? AllowUserControl { get; set; }

    public string? VALUE { get; set; }
}
