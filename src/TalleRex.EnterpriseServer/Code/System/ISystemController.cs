using System.Net.Mail;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Licensing;
using TalleRex.EnterpriseServer.Base.Log;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Upgrade;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Core;

namespace TalleRex.EnterpriseServer.Code.System;

/// <summary>
/// Reads and writes the Enterprise Server's system settings.
/// </summary>
public interface ISystemController
{
    SystemSettings GetSystemSettings(string settingsName);
    bool CheckClientIpFilterSettings();
    SystemSettings GetSystemSettingsActive(string settingsName, bool decrypt);
    bool CheckIsTwilioEnabled();
    int SetSystemSettings(string settingsName, SystemSettings settings);
    int SendMail(string from, string to, string subject, string body, bool isHtml, EmailAttachment[] attachments, MailPriority priority = MailPriority.Normal);
    string GetDefaultCountry();
    string GetDefaultCulture();
    string GetDefaultLanguage();
    string GetPartnerOrganization();
    bool? GetIsAllowResellerToCreateCustomPlans();
    bool GetIsAllowResellerToEditTemplates();
    int SendPasswordsListViewEmail(int userId, List<int> passwordsIds, string sentToEmail, int senderUserId, string pageUrl, bool requiresAuthorization, int? expirationHours = null);
    List<QuotaInfo> GetQuotas();
    List<QuotaInfo> GetAccountManagementQuotas(int? packageId = null);
    string GetCurrentLicense();
    LicenseFile GetCurrentSystemLicense();
    string GetMachineSID();
    int SetLicense(string licenseXml);
    int DeleteLicense();
    LicenseCommonSettings GetLicenseCommonSettings();
    int SetLicenseCommonSettings(LicenseCommonSettings commonSettings);
    int VerifyLicense(string licenseXml);
    Task<string> RequestFreeLicense(LicenseFile licenseFile);
    Task<string> RequestPremiumLicense(LicenseFile licenseFile);
    Task<string> UpdateLicense();
    Task<string> GetExisted();
    Task<string> GetBillingUrl(string sid);
    Task<string> GetDefaultFreeTemplate();
    Task<bool> IsTrialLicenseUsed(string sid);
    string GetLatestVersionNumber();
    bool AnyComponentDifferentVersion();
    DateTime? GetBuildDate(string version);
    string GetDatabaseVersionNumber();
    DateTime GetCurrentBuildDate();
    ServerMachine[] GetServerMachines(ServerMachine portal);
    void Upgrade(string serverIds, bool autoDisableMaintenance);
    void ForceStop();
    TaskLogDetails[] GetLastUpdateLog();
    InstallerLogEntry GetInstallationLog(int serverId);
    MaintenanceMode GetMaintenanceMode();
    int SetMaintenanceMode(MaintenanceMode mode);
    bool GetVerboseServerCheck();
    void SetVerboseServerCheck(bool verbose);
    string GetNeedUpdateDashboard();
    int SetNeedUpdateDashboard(string needUpdate);
    bool CheckHasCryptoKeyForUpgrade();
    ProxySettings GetProxySettings();
    int SetProxySettings(ProxySettings proxySettings);
    bool MasterKeyExists();
    bool IsMasterKeyEncryptedByServer();
    bool IsSQLEncryptionConverted();
    void CreateMasterKey(string password);
    void ConvertEncrypteds();
    void BackupMasterKey(string fileName, string password);
    void RestoreMasterKey(string fileName, string decryptPassword, string newRecoveryPassword);
    void RestoreMasterKeyWithPassword(string password);
    void ResetRecoveryPassword(string oldPassword, string newPassword);
    bool IsMoreFieldsEncrypted();
    void EncryptMoreFields();
    bool IsEncryptMoreFieldsRunning();
    bool AreAllPasswordsSalted();
    void SaltAllPasswords();
    void SyncAuditLogTaskParameters(string dbSuffix, int batchSize, int batchPauseMs);
    AuditLogMigrationStateDto GetAuditLogMigrationState();
    AuditLogMigrationLastRunInfoDto GetAuditLogMigrationLastRun();
    int StartAuditLogMigration(string dbSuffix, int batchSize, int batchPauseMs);
}
