namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    /// <summary>
    /// Configuration for the optional dedicated audit-log database. When enabled, audit and
    /// system events are written to <c>{Panel-Database}{DbSuffix}</c> instead of the panel
    /// database.
    /// </summary>
    public class AuditLogSettingsModel
    {
        public bool UseDedicatedDb { get; set; }

        /// <summary>
        /// Example: a panel database named Panel gives Panel_AuditLog with the default suffix.
        /// </summary>
        public string DbSuffix { get; set; } = "_AuditLog";

        public int BatchSize { get; set; } = 5000;

        /// <summary>
        /// Milliseconds: 2000 is a two-second pause.
        /// </summary>
        public int BatchPauseMs { get; set; } = 2000;
    }
}
