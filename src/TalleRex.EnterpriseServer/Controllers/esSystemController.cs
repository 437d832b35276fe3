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

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esSystemController
    {
        private readonly ISystemController _systemController;
        private readonly IMigrationManager _migrationManager;
        private readonly ISmtpSettingsController _smtpSettingsController;
        private readonly SecurityContext _securityContext;

        public esSystemController(ISystemController systemController, IMigrationManager migrationManager, ISmtpSettingsController smtpSettingsController, SecurityContext securityContext)
        {
            _systemController = systemController;
            _migrationManager = migrationManager;
            _smtpSettingsController = smtpSettingsController;
            _securityContext = securityContext;
        }

        public SystemSettings GetSystemSettings(string settingsName)
        {
            return _systemController.GetSystemSettings(settingsName);
        }

        public bool CheckClientIpFilterSettings()
        {
            return _systemController.CheckClientIpFilterSettings();
        }

        public SystemSettings GetSystemSettingsActive(string settingsName, bool decrypt)
        {
            return _systemController.GetSystemSettingsActive(settingsName, decrypt);
        }

        public bool CheckIsTwilioEnabled()
        {
            return _systemController.CheckIsTwilioEnabled();
        }

        public int SetSystemSettings(string settingsName, SystemSettings settings)
        {
            return _systemController.SetSystemSettings(settingsName, settings);
        }

        public int SendMail(string from, string to, string subject, string body, bool isHtml, EmailAttachment[] attachments)
        {
            return _systemController.SendMail(from, to, subject, body, isHtml, attachments);
        }

        public string GetDefaultCountry()
        {
            return _systemController.GetDefaultCountry();
        }

        public string GetDefaultCulture()
        {
            return _systemController.GetDefaultCulture();
        }

        public string GetDefaultLanguage()
        {
            return _systemController.GetDefaultLanguage();
        }

        public string GetPartnerOrganization()
        {
            return _systemController.GetPartnerOrganization();
        }

        public bool? GetIsAllowResellerToCreateCustomPlans()
        {
            return _systemController.GetIsAllowResellerToCreateCustomPlans();
        }

        public bool GetIsAllowResellerToEditTemplates()
        {
            return _systemController.GetIsAllowResellerToEditTemplates();
        }

        public int SendPasswordsListViewEmail(int userId, List<int> passwordsIds, string sentToEmail, int senderUserId, string pageUrl, bool requiresAuthorization, int? expirationHours = null)
        {
            return _systemController.SendPasswordsListViewEmail(userId, passwordsIds, sentToEmail, senderUserId, pageUrl, requiresAuthorization, expirationHours);
        }

        public List<QuotaInfo> GetQuotas()
        {
            return _systemController.GetQuotas();
        }

        public List<QuotaInfo> GetAccountManagementQuotas(int? packageId = null)
        {
            return _systemController.GetAccountManagementQuotas(packageId);
        }

        public string GetCurrentLicense()
        {
            return _systemController.GetCurrentLicense();
        }

        public LicenseFile GetCurrentSystemLicense()
        {
            return _systemController.GetCurrentSystemLicense();
        }

        public string GetMachineSID()
        {
            return _systemController.GetMachineSID();
        }

        public int SetLicense(string licenseXml)
        {
            return _systemController.SetLicense(licenseXml);
        }

        public int DeleteLicense()
        {
            return _systemController.DeleteLicense();
        }

        public LicenseCommonSettings GetLicenseCommonSettings()
        {
            return _systemController.GetLicenseCommonSettings();
        }

        public int SetLicenseCommonSettings(LicenseCommonSettings commonSettings)
        {
            return _systemController.SetLicenseCommonSettings(commonSettings);
        }

        public int VerifyLicense(string licenseXml)
        {
            return _systemController.VerifyLicense(licenseXml);
        }

        public Task<string> RequestFreeLicense(LicenseFile licenseFile)
        {
            return _systemController.RequestFreeLicense(licenseFile);
        }

        public Task<string> RequestPremiumLicense(LicenseFile licenseFile)
        {
            return _systemController.RequestPremiumLicense(licenseFile);
        }

        public Task<string> UpdateLicense()
        {
            return _systemController.UpdateLicense();
        }

        public Task<string> GetExisted()
        {
            return _systemController.GetExisted();
        }

        public Task<string> GetBillingUrl(string sid)
        {
            return _systemController.GetBillingUrl(sid);
        }

        public Task<string> GetDefaultFreeTemplate()
        {
            return _systemController.GetDefaultFreeTemplate();
        }

        public Task<bool> IsTrialLicenseUsed(string sid)
        {
            return _systemController.IsTrialLicenseUsed(sid);
        }

        public string GetLatestVersionNumber()
        {
            return _systemController.GetLatestVersionNumber();
        }

        public bool AnyComponentDifferentVersion()
        {
            return _systemController.AnyComponentDifferentVersion();
        }

        public DateTime? GetBuildDate(string version)
        {
            return _systemController.GetBuildDate(version);
        }

        public string GetDatabaseVersionNumber()
        {
            return _systemController.GetDatabaseVersionNumber();
        }

        public DateTime GetCurrentBuildDate()
        {
            return _systemController.GetCurrentBuildDate();
        }

        public ServerMachine[] GetServerMachines(ServerMachine portal)
        {
            return _systemController.GetServerMachines(portal);
        }

        public void Upgrade(string serverIds, bool autoDisableMaintenance)
        {
            _systemController.Upgrade(serverIds, autoDisableMaintenance);
        }

        public void ForceStop()
        {
            _systemController.ForceStop();
        }

        public TaskLogDetails[] GetLastUpdateLog()
        {
            return _systemController.GetLastUpdateLog();
        }

        public InstallerLogEntry GetInstallationLog(int serverId)
        {
            return _systemController.GetInstallationLog(serverId);
        }

        public MaintenanceMode GetMaintenanceMode()
        {
            return _systemController.GetMaintenanceMode();
        }

        public int SetMaintenanceMode(MaintenanceMode mode)
        {
            return _systemController.SetMaintenanceMode(mode);
        }

        public bool GetVerboseServerCheck()
        {
            return _systemController.GetVerboseServerCheck();
        }

        public void SetVerboseServerCheck(bool verbose)
        {
            _systemController.SetVerboseServerCheck(verbose);
        }

        public string GetNeedUpdateDashboard()
        {
            return _systemController.GetNeedUpdateDashboard();
        }

        public int SetNeedUpdateDashboard(string needUpdate)
        {
            return _systemController.SetNeedUpdateDashboard(needUpdate);
        }

        public bool CheckHasCryptoKeyForUpgrade()
        {
            return _systemController.CheckHasCryptoKeyForUpgrade();
        }

        public ProxySettings GetProxySettings()
        {
            return _systemController.GetProxySettings();
        }

        public int SetProxySettings(ProxySettings proxySettings)
        {
            return _systemController.SetProxySettings(proxySettings);
        }

        public bool MasterKeyExists()
        {
            return _systemController.MasterKeyExists();
        }

        public bool IsMasterKeyEncryptedByServer()
        {
            return _systemController.IsMasterKeyEncryptedByServer();
        }

        public bool IsSQLEncryptionConverted()
        {
            return _systemController.IsSQLEncryptionConverted();
        }

        public void CreateMasterKey(string password)
        {
            _systemController.CreateMasterKey(password);
        }

        public void ConvertEncrypteds()
        {
            _systemController.ConvertEncrypteds();
        }

        public void BackupMasterKey(string fileName, string password)
        {
            _systemController.BackupMasterKey(fileName, password);
        }

        public void RestoreMasterKey(string fileName, string decryptPassword, string newRecoveryPassword)
        {
            _systemController.RestoreMasterKey(fileName, decryptPassword, newRecoveryPassword);
        }

        public void RestoreMasterKeyWithPassword(string password)
        {
            _systemController.RestoreMasterKeyWithPassword(password);
        }

        public void ResetRecoveryPassword(string oldPassword, string newPassword)
        {
            _systemController.ResetRecoveryPassword(oldPassword, newPassword);
        }

        public bool IsMoreFieldsEncrypted()
        {
            return _systemController.IsMoreFieldsEncrypted();
        }

        public void EncryptMoreFields()
        {
            _systemController.EncryptMoreFields();
        }

        public bool IsEncryptMoreFieldsRunning()
        {
            return _systemController.IsEncryptMoreFieldsRunning();
        }

        public bool AreAllPasswordsSalted()
        {
            return _systemController.AreAllPasswordsSalted();
        }

        public void SaltAllPasswords()
        {
            _systemController.SaltAllPasswords();
        }

        public bool HasSmtpRefreshToken()
        {
            return _smtpSettingsController.HasSmtpRefreshToken();
        }

        public void SaveSmtpRefreshToken(string accountName, string refreshToken)
        {
            _smtpSettingsController.SaveSmtpRefreshToken(accountName, refreshToken);
        }

        public Task<bool> CheckSmtpRefreshToken()
        {
            return _smtpSettingsController.CheckSmtpRefreshToken();
        }

        public void SaveSmtpClientSecret(string secret, string clientId)
        {
            _smtpSettingsController.SaveSmtpClientSecret(secret, clientId);
        }

        public bool HasSmtpClientSecret()
        {
            return _smtpSettingsController.HasSmtpClientSecret();
        }

        public Task<bool> CompleteSmtpAuthorization(string authorizationCode, string redirectUri)
        {
            return _smtpSettingsController.CompleteSmtpAuthorization(authorizationCode, redirectUri);
        }

        public AuditLogMigrationStateDto GetAuditLogMigrationState()
        {
            return _systemController.GetAuditLogMigrationState();
        }

        public AuditLogMigrationLastRunInfoDto GetAuditLogMigrationLastRun()
        {
            return _systemController.GetAuditLogMigrationLastRun();
        }

        public void SyncAuditLogTaskParameters(string dbSuffix, int batchSize, int batchPauseMs)
        {
            _systemController.SyncAuditLogTaskParameters(dbSuffix, batchSize, batchPauseMs);
        }

        public int StartAuditLogMigration(string dbSuffix, int batchSize, int batchPauseMs)
        {
            return _systemController.StartAuditLogMigration(dbSuffix, batchSize, batchPauseMs);
        }
    }
}
