/*
 * Keyless, read-only Entity Framework Core mapping of DeviceSettingsView, giving per-device flags,
 * last connection results and messages. Every column apart from ID is nullable, so callers must
 * handle missing values.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Keyless]
[Table("DeviceSettingsView")]
public class DeviceSettingsViewEntity
{
    public int ID { get; set; }

    public int? ItemID { get; set; }

    public bool? AdSyncEnabled { get; set; }

    public bool? VeeamEnabled { get; set; }

    public bool? AdLastLoginResult { get; set; }

    public bool? VeeamLastConnectResult { get; set; }

    /// <summary>
    /// Both message columns are capped at 4000 characters.
    /// </summary>
    [StringLength(4000)]
    public string VeeamLastConnectMessage { get; set; }

    [StringLength(4000)]
    public string AdLastLoginMessage { get; set; }

    /// <summary>
    /// No length limit, so on SQL Server this maps to nvarchar(max).
    /// </summary>
    public string Settings { get; set; }
}
