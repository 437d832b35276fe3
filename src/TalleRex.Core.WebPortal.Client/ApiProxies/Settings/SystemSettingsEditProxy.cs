/*
 * Client proxy for ISystemSettingsEditController. It loads and saves the system settings model,
 * tests a syslog connection and reads the audit log migration status, each by a POST to a route
 * under Settings/SystemSettingsEdit. A model returned by LoadSettings has the same
 * SystemSettingsModel type that SaveSettings posts, so it can be edited and sent back. Each call
 * also has an overload that forwards an optional cancellation token and timeout.
 */
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using Microsoft.AspNetCore.Components;
using System;
using System.Threading;
using System.Threading.Tasks;
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

#nullable enable
public class SystemSettingsEditProxy : ProxyBase<ISystemSettingsEditController>, ISystemSettingsEditController
{
    public SystemSettingsEditProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// The result is declared nullable, so callers have to handle a missing model; the request
    /// itself has an empty body.
    /// </summary>
    public async Task<SystemSettingsModel?> LoadSettings()
    {
        return await this.Post<SystemSettingsModel>("Settings/SystemSettingsEdit/LoadSettings", new { });
    }

    public async Task<SystemSettingsModel?> LoadSettings(Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await this.Post<SystemSettingsModel>("Settings/SystemSettingsEdit/LoadSettings", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// The model parameter is nullable and is posted as given, null included.
    /// </summary>
    public async Task SaveSettings(SystemSettingsModel? model)
    {
        await this.Post("Settings/SystemSettingsEdit/SaveSettings", model);
    }

    public async Task SaveSettings(SystemSettingsModel? model, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        await this.Post("Settings/SystemSettingsEdit/SaveSettings", model, cancellationToken, timeout);
    }

    /// <summary>
    /// host, protocol, format and ignoreCertErrors are grouped in one anonymous object; the bool
    /// reply is returned unchanged.
    /// </summary>
    public async Task<bool> TestSyslogConnection(string host, string protocol, string format, bool ignoreCertErrors)
    {
        return await this.Post<bool>("Settings/SystemSettingsEdit/TestSyslogConnection", new { host, protocol, format, ignoreCertErrors });
    }

    public async Task<bool> TestSyslogConnection(string host, string protocol, string format, bool ignoreCertErrors, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await this.Post<bool>("Settings/SystemSettingsEdit/TestSyslogConnection", new { host, protocol, format, ignoreCertErrors }, cancellationToken, timeout);
    }

    /// <summary>
    /// Takes no input and posts an empty object to read the current status.
    /// </summary>
    public async Task<AuditLogMigrationStatusUi> GetAuditLogMigrationStatus()
    {
        return await this.Post<AuditLogMigrationStatusUi>("Settings/SystemSettingsEdit/GetAuditLogMigrationStatus", new { });
    }

    public async Task<AuditLogMigrationStatusUi> GetAuditLogMigrationStatus(Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        return await this.Post<AuditLogMigrationStatusUi>("Settings/SystemSettingsEdit/GetAuditLogMigrationStatus", new { }, cancellationToken, timeout);
    }
}
