/*
 * Exposes master-key backup, master-key restore and recovery-password reset as web API actions
 * that require an authorized user. Each action passes its string arguments unchanged to the System
 * proxy and awaits it. The controller keeps no state of its own: the proxy provider and
 * authorized-user provider go to the base class, which supplies the Proxies property used here.
 */
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

/// <summary>
/// The action name becomes the last route segment, so the backup call is reached at
/// api/Settings/SystemSettingsBackupKey/BackupMasterKey.
/// </summary>
[ApiController]
[Route("api/Settings/[controller]/[action]")]
[Microsoft.AspNetCore.Authorization.Authorize]
public class SystemSettingsBackupKeyController:
	ControllerBaseExt, ISystemSettingsBackupKeyController
{
	public SystemSettingsBackupKeyController(
		IProxyProvider proxies,
		AuthorizedUserProvider authorizedUser)
	:base(proxies, authorizedUser)
	{ }

	
	public async Task BackupMasterKey(string backupFileName, string backupPassword)
	{
		await Proxies.System.BackupMasterKeyAsync(backupFileName, backupPassword);
	}
	
	public async Task RestoreMasterKeyWithPassword(string restoreWithPassword)
	{
		await Proxies.System.RestoreMasterKeyWithPasswordAsync(restoreWithPassword);
	}
	
	public async Task RestoreMasterKey(String restoreKeyFileName, String restoreKeyDecryptionPassword, String restoreKeyRecoveryPassword)
	{
		await Proxies.System.RestoreMasterKeyAsync(restoreKeyFileName, restoreKeyDecryptionPassword, restoreKeyRecoveryPassword);
	}
	
	public async Task ResetRecoveryPassword(string resetPasswordOld, string resetPasswordNew)
	{
		await Proxies.System.ResetRecoveryPasswordAsync(resetPasswordOld, resetPasswordNew);
	}
}
