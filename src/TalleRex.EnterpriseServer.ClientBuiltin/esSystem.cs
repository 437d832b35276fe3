/*
 * Gives callers an awaitable surface over one esSystemController, which is built in the
 * constructor and is the only state this class holds. Most methods wrap the controller call in
 * Task.Run, so it runs on a thread-pool thread while the caller awaits the result. The free and
 * premium license requests, license update, existing-license, billing-URL, default-template and
 * trial checks, the SMTP refresh-token check and the SMTP authorization step instead await a task
 * that the controller itself returns. Arguments and results pass through unchanged. The exceptions
 * are the password id array, which is turned into a list, and the two quota methods, which copy
 * the controller's result into an array. The class imposes no call order of its own.
 */
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Log;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Upgrade;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.DataBase;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.IFilters;
using TalleRex.Providers.Base.Core;
using TalleRex.Providers.Base.Common;
using TalleRex.EnterpriseServer.Base.Licensing;
using System.Linq;
using System.Threading.Tasks;
using System;


namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// Each public method forwards to the controller method with the same name minus the Async
    /// suffix, so a signature change on the controller has to be mirrored here.
    /// </summary>
    public class esSystem
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced, so every call on this instance goes
        /// through the same controller and the security context it was given.
        /// </summary>
        private readonly esSystemController _base;

        /// <summary>
        /// None of the four dependencies is stored by this class; all are handed straight to the
        /// controller.
        /// </summary>
        public esSystem(ISystemController systemController, IMigrationManager migrationManager, ISmtpSettingsController smtpSettingsController, SecurityContext securityContext)
        {
            _base = new esSystemController(systemController, migrationManager, smtpSettingsController, securityContext);
        }

        public async Task<SystemSettings> GetSystemSettingsAsync(string settingsName)
        {
            // Task.Run queues the call on the thread pool. Any exception the controller throws is
            // stored in the task and rethrown by await with its original type, not wrapped in an
            // AggregateException.
            return await Task.Run(() => _base.GetSystemSettings(settingsName));
        }

        public async Task<bool> CheckClientIpFilterSettingsAsync()
        {
            return await Task.Run(() => _base.CheckClientIpFilterSettings());
        }

        public async Task<SystemSettings> GetSystemSettingsActiveAsync(string settingsName, bool decrypt)
        {
            return await Task.Run(() => _base.GetSystemSettingsActive(settingsName, decrypt));
        }

        public async Task<bool> CheckIsTwilioEnabledAsync()
        {
            return await Task.Run(() => _base.CheckIsTwilioEnabled());
        }

        /// <summary>
        /// The int result comes back from the controller unchanged; this class gives it no meaning
        /// of its own.
        /// </summary>
        public async Task<int> SetSystemSettingsAsync(string settingsName, SystemSettings settings)
        {
            return await Task.Run(() => _base.SetSystemSettings(settingsName, settings));
        }

        /// <summary>
        /// The attachments array is passed through as given, including null; it is not checked or
        /// copied here.
        /// </summary>
        public async Task<int> SendMailAsync(string from, string to, string subject, string body, bool isHtml, EmailAttachment[] attachments)
        {
            return await Task.Run(() => _base.SendMail(from, to, subject, body, isHtml, attachments));
        }

        public async Task<string> GetDefaultCountryAsync()
        {
            return await Task.Run(() => _base.GetDefaultCountry());
        }

        public async Task<string> GetDefaultCultureAsync()
        {
            return await Task.Run(() => _base.GetDefaultCulture());
        }

        public async Task<string> GetDefaultLanguageAsync()
        {
            return await Task.Run(() => _base.GetDefaultLanguage());
        }

        public async Task<string> GetPartnerOrganizationAsync()
        {
            return await Task.Run(() => _base.GetPartnerOrganization());
        }

        public async Task<bool?> GetIsAllowResellerToCreateCustomPlansAsync()
        {
            return await Task.Run(() => _base.GetIsAllowResellerToCreateCustomPlans());
        }

        public async Task<bool> GetIsAllowResellerToEditTemplatesAsync()
        {
            return await Task.Run(() => _base.GetIsAllowResellerToEditTemplates());
        }

        /// <summary>
        /// passwordsIds is turned into a List inside the Task.Run lambda. A null array therefore
        /// throws ArgumentNullException on the pool thread, and the caller sees it when awaiting,
        /// not at the call. If expirationHours is omitted, null is forwarded.
        /// </summary>
        public async Task<int> SendPasswordsListViewEmailAsync(int userId, int[] passwordsIds, string sentToEmail, int senderUserId, string pageUrl, bool requiresAuthorization, int? expirationHours = null)
        {
            return await Task.Run(() => _base.SendPasswordsListViewEmail(userId, passwordsIds.ToList(), sentToEmail, senderUserId, pageUrl, requiresAuthorization, expirationHours));
        }

        /// <summary>
        /// The controller's result is awaited first and then copied with ToArray on the
        /// continuation, so a null result would throw ArgumentNullException there.
        /// </summary>
        public async Task<QuotaInfo[]> GetQuotasAsync() => (await Task.Run(() => _base.GetQuotas())).ToArray();

        /// <summary>
        /// Omitting packageId forwards null to the controller; the array copy works as in
        /// GetQuotasAsync.
        /// </summary>
        public async Task<QuotaInfo[]> GetAccountManagementQuotasAsync(int? packageId = null) => (await Task.Run(() => _base.GetAccountManagementQuotas(packageId))).ToArray();

        public async Task<string> GetCurrentLicenseAsync()
        {
            return await Task.Run(() => _base.GetCurrentLicense());
        }

        public async Task<LicenseFile> GetCurrentSystemLicenseAsync()
        {
            return await Task.Run(() => _base.GetCurrentSystemLicense());
        }

        public async Task<string> GetMachineSIDAsync()
        {
            return await Task.Run(() => _base.GetMachineSID());
        }

        public async Task<int> SetLicenseAsync(string licenseXml)
        {
            return await Task.Run(() => _base.SetLicense(licenseXml));
        }

        public async Task<int> DeleteLicenseAsync()
        {
            return await Task.Run(() => _base.DeleteLicense());
        }

        public async Task<LicenseCommonSettings> GetLicenseCommonSettingsAsync()
        {
            return await Task.Run(() => _base.GetLicenseCommonSettings());
        }

        public async Task<int> SetLicenseCommonSettingsAsync(LicenseCommonSettings commonSettings)
        {
            return await Task.Run(() => _base.SetLicenseCommonSettings(commonSettings));
        }

        public async Task<int> VerifyLicenseAsync(string licenseXml)
        {
            return await Task.Run(() => _base.VerifyLicense(licenseXml));
        }

        /// <summary>
        /// No Task.Run here: the controller's own task is awaited directly. Whatever the controller
        /// does before handing back that task runs on the caller's thread.
        /// </summary>
        public async Task<string> RequestFreeLicenseAsync(LicenseFile licenseFile)
        {
            return await _base.RequestFreeLicense(licenseFile);
        }

        public async Task<string> RequestPremiumLicenseAsync(LicenseFile licenseFile)
        {
            return await _base.RequestPremiumLicense(licenseFile);
        }

        public async Task<string> UpdateLicenseAsync()
        {
            return await _base.UpdateLicense();
        }

        /// <summary>
        /// Like the license requests above, this awaits the controller's task directly. Because
        /// this method is async, an exception the controller throws even before returning its task
        /// is still captured and surfaces only when the caller awaits.
        /// </summary>
        public async Task<string> GetExistedAsync()
        {
            return await _base.GetExisted();
        }

        public async Task<string> GetBillingUrlAsync(string sid)
        {
            return await _base.GetBillingUrl(sid);
        }

        public async Task<string> GetDefaultFreeTemplateAsync()
        {
            return await _base.GetDefaultFreeTemplate();
        }

        public async Task<bool> IsTrialLicenseUsedAsync(string sid)
        {
            return await _base.IsTrialLicenseUsed(sid);
        }

        public async Task<string> GetLatestVersionNumberAsync()
        {
            return await Task.Run(() => _base.GetLatestVersionNumber());
        }

        public async Task<bool> AnyComponentDifferentVersionAsync()
        {
            return await Task.Run(() => _base.AnyComponentDifferentVersion());
        }

        /// <summary>
        /// A null date from the controller is passed back as null. GetCurrentBuildDateAsync below
        /// returns a non-nullable DateTime instead.
        /// </summary>
        public async Task<DateTime?> GetBuildDateAsync(string version)
        {
            return await Task.Run(() => _base.GetBuildDate(version));
        }

        public async Task<string> GetDatabaseVersionNumberAsync()
        {
            return await Task.Run(() => _base.GetDatabaseVersionNumber());
        }

        public async Task<DateTime> GetCurrentBuildDateAsync()
        {
            return await Task.Run(() => _base.GetCurrentBuildDate());
        }

        /// <summary>
        /// The controller's result is returned with no conversion, unlike the two quota methods.
        /// </summary>
        public async Task<ServerMachine[]> GetServerMachinesAsync(ServerMachine portal)
        {
            return await Task.Run(() => _base.GetServerMachines(portal));
        }

        /// <summary>
        /// serverIds is forwarded as one string and is not split or validated here. The returned
        /// task carries no result, so a failure reaches the caller only as an exception from await.
        /// </summary>
        public async Task UpgradeAsync(string serverIds, bool autoDisableMaintenance)
        {
            await Task.Run(() => _base.Upgrade(serverIds, autoDisableMaintenance));
        }

        public async Task ForceStopAsync()
        {
            await Task.Run(() => _base.ForceStop());
        }

        public async Task<TaskLogDetails[]> GetLastUpdateLogAsync()
        {
            return await Task.Run(() => _base.GetLastUpdateLog());
        }

        public async Task<InstallerLogEntry> GetInstallationLogAsync(int serverId)
        {
            return await Task.Run(() => _base.GetInstallationLog(serverId));
        }

        public async Task<MaintenanceMode> GetMaintenanceModeAsync()
        {
            return await Task.Run(() => _base.GetMaintenanceMode());
        }

        /// <summary>
        /// The mode object is passed by reference as given; the int result is the controller's.
        /// </summary>
        public async Task<int> SetMaintenanceModeAsync(MaintenanceMode mode)
        {
            return await Task.Run(() => _base.SetMaintenanceMode(mode));
        }

        public async Task<bool> GetVerboseServerCheckAsync()
        {
            return await Task.Run(() => _base.GetVerboseServerCheck());
        }

        public async Task SetVerboseServerCheckAsync(bool verbose)
        {
            await Task.Run(() => _base.SetVerboseServerCheck(verbose));
        }

        public async Task<string> GetNeedUpdateDashboardAsync()
        {
            return await Task.Run(() => _base.GetNeedUpdateDashboard());
        }

        /// <summary>
        /// needUpdate is a string, not a bool, and is forwarded without parsing.
        /// </summary>
        public async Task<int> SetNeedUpdateDashboardAsync(string needUpdate)
        {
            return await Task.Run(() => _base.SetNeedUpdateDashboard(needUpdate));
        }

        public async Task<bool> CheckHasCryptoKeyForUpgradeAsync()
        {
            return await Task.Run(() => _base.CheckHasCryptoKeyForUpgrade());
        }

        public async Task<ProxySettings> GetProxySettingsAsync()
        {
            return await Task.Run(() => _base.GetProxySettings());
        }

        public async Task<int> SetProxySettingsAsync(ProxySettings proxySettings)
        {
            return await Task.Run(() => _base.SetProxySettings(proxySettings));
        }

        public async Task<bool> MasterKeyExistsAsync()
        {
            return await Task.Run(() => _base.MasterKeyExists());
        }

        public async Task<bool> IsMasterKeyEncryptedByServerAsync()
        {
            return await Task.Run(() => _base.IsMasterKeyEncryptedByServer());
        }

        public async Task<bool> IsSQLEncryptionConvertedAsync()
        {
            return await Task.Run(() => _base.IsSQLEncryptionConverted());
        }

        /// <summary>
        /// The password is only passed on; this class neither stores nor logs it.
        /// </summary>
        public async Task CreateMasterKeyAsync(string password)
        {
            await Task.Run(() => _base.CreateMasterKey(password));
        }

        public async Task ConvertEncryptedsAsync()
        {
            await Task.Run(() => _base.ConvertEncrypteds());
        }

        public async Task BackupMasterKeyAsync(string fileName, string password)
        {
            await Task.Run(() => _base.BackupMasterKey(fileName, password));
        }

        /// <summary>
        /// The three strings go to the controller in this order: file name, the password that
        /// decrypts the file, then the new recovery password. Swapping the last two still compiles
        /// but changes what is restored.
        /// </summary>
        public async Task RestoreMasterKeyAsync(string fileName, string decryptPassword, string newRecoveryPassword)
        {
            await Task.Run(() => _base.RestoreMasterKey(fileName, decryptPassword, newRecoveryPassword));
        }

        public async Task RestoreMasterKeyWithPasswordAsync(string password)
        {
            await Task.Run(() => _base.RestoreMasterKeyWithPassword(password));
        }

        /// <summary>
        /// The old password comes before the new one in both this signature and the forwarded call.
        /// </summary>
        public async Task ResetRecoveryPasswordAsync(string oldPassword, string newPassword)
        {
            await Task.Run(() => _base.ResetRecoveryPassword(oldPassword, newPassword));
        }

        public async Task<bool> IsMoreFieldsEncryptedAsync()
        {
            return await Task.Run(() => _base.IsMoreFieldsEncrypted());
        }

        public async Task EncryptMoreFieldsAsync()
        {
            await Task.Run(() => _base.EncryptMoreFields());
        }

        public async Task<bool> IsEncryptMoreFieldsRunningAsync()
        {
            return await Task.Run(() => _base.IsEncryptMoreFieldsRunning());
        }

        public async Task<bool> AreAllPasswordsSaltedAsync()
        {
            return await Task.Run(() => _base.AreAllPasswordsSalted());
        }

        public async Task SaltAllPasswordsAsync()
        {
            await Task.Run(() => _base.SaltAllPasswords());
        }

        public async Task<bool> HasSmtpRefreshTokenAsync()
        {
            return await Task.Run(() => _base.HasSmtpRefreshToken());
        }

        /// <summary>
        /// The account name comes before the token, in both this signature and the forwarded call.
        /// </summary>
        public async Task SaveSmtpRefreshTokenAsync(string accountName, string refreshToken)
        {
            await Task.Run(() => _base.SaveSmtpRefreshToken(accountName, refreshToken));
        }

        /// <summary>
        /// This awaits the controller's task directly rather than using Task.Run.
        /// </summary>
        public async Task<bool> CheckSmtpRefreshTokenAsync()
        {
            return await _base.CheckSmtpRefreshToken();
        }

        /// <summary>
        /// The secret comes before clientId here, and both are forwarded in the order received.
        /// </summary>
        public async Task SaveSmtpClientSecretAsync(string secret, string clientId)
        {
            await Task.Run(() => _base.SaveSmtpClientSecret(secret, clientId));
        }

        public async Task<bool> HasSmtpClientSecretAsync()
        {
            return await Task.Run(() => _base.HasSmtpClientSecret());
        }

        /// <summary>
        /// This is a direct await of the controller's task. The authorization code and redirect URI
        /// are forwarded unchanged.
        /// </summary>
        public async Task<bool> CompleteSmtpAuthorizationAsync(string authorizationCode, string redirectUri)
        {
            return await _base.CompleteSmtpAuthorization(authorizationCode, redirectUri);
        }

        public async Task<AuditLogMigrationStateDto> GetAuditLogMigrationStateAsync()
        {
            return await Task.Run(() => _base.GetAuditLogMigrationState());
        }

        public async Task<AuditLogMigrationLastRunInfoDto> GetAuditLogMigrationLastRunAsync()
        {
            return await Task.Run(() => _base.GetAuditLogMigrationLastRun());
        }

        /// <summary>
        /// dbSuffix, batchSize and batchPauseMs are forwarded unchanged. There is no range check
        /// here, so zero or negative batch sizes or pauses reach the controller as given.
        /// </summary>
        public async Task SyncAuditLogTaskParametersAsync(string dbSuffix, int batchSize, int batchPauseMs)
        {
            await Task.Run(() => _base.SyncAuditLogTaskParameters(dbSuffix, batchSize, batchPauseMs));
        }

        /// <summary>
        /// This takes the same three parameters as SyncAuditLogTaskParametersAsync and forwards
        /// them the same way; the int result comes from the controller.
        /// </summary>
        public async Task<int> StartAuditLogMigrationAsync(string dbSuffix, int batchSize, int batchPauseMs)
        {
            return await Task.Run(() => _base.StartAuditLogMigration(dbSuffix, batchSize, batchPauseMs));
        }
    }
}
