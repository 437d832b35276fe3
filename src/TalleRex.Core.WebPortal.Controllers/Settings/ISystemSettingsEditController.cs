namespace TalleRex.Core.WebPortal.Controllers.Settings
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;

    /// <summary>
    /// Actions of the WebPortal server's SystemSettingsEditController, called by the client through its proxy.
    /// </summary>
    public interface ISystemSettingsEditController
    {
        Task<SystemSettingsModel?> LoadSettings();

        Task SaveSettings(SystemSettingsModel? model);

        Task<bool> TestSyslogConnection(string host, string protocol, string format, bool ignoreCertErrors);

        Task<AuditLogMigrationStatusUi> GetAuditLogMigrationStatus();
    }
}
