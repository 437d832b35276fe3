/*
 * Client proxy for ISystemSettingsBackupKeyController. It backs up the master key, restores it in
 * two ways, and resets the recovery password, each through a POST under
 * Settings/SystemSettingsBackupKey. Passwords and file names go into the request body as plain
 * strings, and the proxy adds no handling of its own. As in the other proxies, each operation has
 * an overload that forwards an optional cancellation token and timeout.
 */
using TalleRex.Core.WebPortal.Controllers.Settings;
using Microsoft.AspNetCore.Components;
using System;
using System.Threading;
using System.Threading.Tasks;
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

#nullable enable
public class SystemSettingsBackupKeyProxy : ProxyBase<ISystemSettingsBackupKeyController>, ISystemSettingsBackupKeyController
{
    public SystemSettingsBackupKeyProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// The file name and password go together in one anonymous object whose member names are the
    /// parameter names.
    /// </summary>
    public async Task BackupMasterKey(string backupFileName, string backupPassword)
    {
        await this.Post("Settings/SystemSettingsBackupKey/BackupMasterKey", new { backupFileName, backupPassword });
    }

    public async Task BackupMasterKey(string backupFileName, string backupPassword, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        await this.Post("Settings/SystemSettingsBackupKey/BackupMasterKey", new { backupFileName, backupPassword }, cancellationToken, timeout);
    }

    /// <summary>
    /// The only call in this class that posts its single string directly as the body instead of
    /// inside an object.
    /// </summary>
    public async Task RestoreMasterKeyWithPassword(string restoreWithPassword)
    {
        await this.Post("Settings/SystemSettingsBackupKey/RestoreMasterKeyWithPassword", restoreWithPassword);
    }

    public async Task RestoreMasterKeyWithPassword(string restoreWithPassword, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        await this.Post("Settings/SystemSettingsBackupKey/RestoreMasterKeyWithPassword", restoreWithPassword, cancellationToken, timeout);
    }

    /// <summary>
    /// All three strings are bundled into one object, so their parameter names must stay as they
    /// are for the payload to keep its shape.
    /// </summary>
    public async Task RestoreMasterKey(string restoreKeyFileName, string restoreKeyDecryptionPassword, string restoreKeyRecoveryPassword)
    {
        await this.Post("Settings/SystemSettingsBackupKey/RestoreMasterKey", new { restoreKeyFileName, restoreKeyDecryptionPassword, restoreKeyRecoveryPassword });
    }

    public async Task RestoreMasterKey(string restoreKeyFileName, string restoreKeyDecryptionPassword, string restoreKeyRecoveryPassword, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        await this.Post("Settings/SystemSettingsBackupKey/RestoreMasterKey", new { restoreKeyFileName, restoreKeyDecryptionPassword, restoreKeyRecoveryPassword }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends the old and new recovery passwords together in one object; nothing is returned.
    /// </summary>
    public async Task ResetRecoveryPassword(string resetPasswordOld, string resetPasswordNew)
    {
        await this.Post("Settings/SystemSettingsBackupKey/ResetRecoveryPassword", new { resetPasswordOld, resetPasswordNew });
    }

    public async Task ResetRecoveryPassword(string resetPasswordOld, string resetPasswordNew, Nullable<CancellationToken> cancellationToken, Nullable<TimeSpan> timeout)
    {
        await this.Post("Settings/SystemSettingsBackupKey/ResetRecoveryPassword", new { resetPasswordOld, resetPasswordNew }, cancellationToken, timeout);
    }
}
