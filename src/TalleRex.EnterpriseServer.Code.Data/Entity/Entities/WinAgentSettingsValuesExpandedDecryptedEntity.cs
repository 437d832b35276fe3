/*
 * A keyless, untracked row with one column per individual agent setting for a SettingId, so a
 * profile's settings can be read as one flat record instead of as key-value rows.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Keyless]
[Table("WinAgentSettingsValuesExpandedDecrypted")]
public class WinAgentSettingsValuesExpandedDecryptedEntity
{
    public int SettingId { get; set; }

    public bool? ScreenConnectIntegration { get; set; }

    public int? NumberOfDaysBeforeOrphaned { get; set; }

    public int? LowSpaceAlert { get; set; }

    public int? SLAForNumberOfDays { get; set; }

    public bool? CheckOSVersion { get; set; }

    /// <summary>
    /// These update columns are non-nullable, unlike the nullable fields above, so a NULL coming
    /// from the source makes EF Core throw while materializing the row.
    /// </summary>
    public int CloudUpdateMode { get; set; }

    public int CloudUpdateFallbackMode { get; set; }

    public int QualityUpdatesDeferralPeriodInDays { get; set; }

    public int DeadlineForQualityUpdatesInDays { get; set; }

    public int DeadlineGracePeriodInDays { get; set; }

    public bool QualityUpdatesPaused { get; set; }
}
