using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        public static UserSettings ToUserSettings(DeviceAutoDeepDivePolicyUi source)
        {
            UserSettings Construct(DeviceAutoDeepDivePolicyUi src)
            {
                var clamped = new DeviceAutoDeepDivePolicy
                {
                    Enabled = src.Enabled,
                    OnCaution = src.OnCaution,
                    OnDegraded = src.OnDegraded,
                    OnCritical = src.OnCritical,
                    HysteresisMinutes = src.HysteresisMinutes,
                    CooldownHours = src.CooldownHours,
                    MaxPerHourPerOrganization = src.MaxPerHourPerOrganization,
                    MaxPerHourPlatform = src.MaxPerHourPlatform,
                    MaxConcurrentPerOrganization = src.MaxConcurrentPerOrganization,
                    MaxConcurrentPlatform = src.MaxConcurrentPlatform,
                    ReuseBundleHours = src.ReuseBundleHours
                }.Clamped();
                var settings = new UserSettings();
                settings[UserSettings.DEVICE_AUTO_DEEPDIVE_ENABLED] = clamped.Enabled.ToString(culture);
                settings[UserSettings.DEVICE_AUTO_DEEPDIVE_ON_CAUTION] = clamped.OnCaution.ToString(culture);
                settings[UserSettings.DEVICE_AUTO_DEEPDIVE_ON_DEGRADED] = clamped.OnDegraded.ToString(culture);
                settings[UserSettings.DEVICE_AUTO_DEEPDIVE_ON_CRITICAL] = clamped.OnCritical.ToString(culture);
                settings[UserSettings.DEVICE_AUTO_DEEPDIVE_HYSTERESIS] = clamped.HysteresisMinutes.ToString(culture);
                settings[UserSettings.DEVICE_AUTO_DEEPDIVE_COOLDOWN] = clamped.CooldownHours.ToString(culture);
                settings[UserSettings.DEVICE_AUTO_DEEPDIVE_MAX_PER_HOUR_ORG] = clamped.MaxPerHourPerOrganization.ToString(culture);
                settings[UserSettings.DEVICE_AUTO_DEEPDIVE_MAX_PER_HOUR_PLATFORM] = clamped.MaxPerHourPlatform.ToString(culture);
                settings[UserSettings.DEVICE_AUTO_DEEPDIVE_MAX_CONCURRENT_ORG] = clamped.MaxConcurrentPerOrganization.ToString(culture);
                settings[UserSettings.DEVICE_AUTO_DEEPDIVE_MAX_CONCURRENT_PLATFORM] = clamped.MaxConcurrentPlatform.ToString(culture);
                settings[UserSettings.DEVICE_AUTO_DEEPDIVE_REUSE_HOURS] = clamped.ReuseBundleHours.ToString(culture);
                settings[UserSettings.DEVICE_AUTO_DEEPDIVE_COVERED_SERVICE_LEVELS] = string.Join(",", DeviceAutoDeepDivePolicy.ParseServiceLevelIds(string.Join(",", src.CoveredServiceLevelIds ?? new List<int>())));
                return settings;
            }
            if (source == null)
            {
                return null!;
            }
            UserSettings target = Construct(source);
            FillUserSettingsTypeCore(source, target);
            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        private static AzureBackupReportPolicyUi ToAzureBackupReportPolicyUiCore(UserSettings source)
        {
            if (source == null)
            {
                return null!;
            }
            AzureBackupReportPolicyUi target = new AzureBackupReportPolicyUi();
            return target;
        }

        public static AzureBackupReportPolicyUi ToAzureBackupReportPolicyUi(UserSettings source)
        {
            if (source == null)
            {
                return null!;
            }
            AzureBackupReportPolicyUi target = ToAzureBackupReportPolicyUiCore(source);
            target.MinRestorePointsCount = Safe(() => Convert.ToInt32(source[UserSettings.AZURE_BACKUP_REPORT_POLICY_MIN_RESTORE_POINTS_COUNT] ?? 1.ToString(culture), culture));
            target.MaxLastSeenDaysCount = Safe(() => Convert.ToInt32(source[UserSettings.AZURE_BACKUP_REPORT_POLICY_MAX_LAST_SEEN_DAYS_COUNT] ?? 10.ToString(culture), culture));
            target.MinSqlRetentionDaysCount = Safe(() => Convert.ToInt32(source[UserSettings.AZURE_BACKUP_REPORT_POLICY_MIN_SQL_RETENTION_DAYS_COUNT] ?? 28.ToString(culture), culture));
            target.MaxOnPremiseLastSeenDaysCount = Safe(() => Convert.ToInt32(source[UserSettings.AZURE_BACKUP_REPORT_POLICY_MAX_DISK_LAST_SEEN_DAYS_COUNT] ?? 10.ToString(culture), culture));
            target.MinOnPremiseRestorePointsCount = Safe(() => Convert.ToInt32(source[UserSettings.AZURE_BACKUP_REPORT_POLICY_MIN_DISK_RESTORE_POINTS_COUNT] ?? 1.ToString(culture), culture));
            target.MinStorageRestorableDaysCount = Safe(() => Convert.ToInt32(source[UserSettings.AZURE_BACKUP_REPORT_POLICY_MIN_STORAGE_RESTORABLE_DAYS_COUNT] ?? 1.ToString(culture), culture));
            target.AiSummaryPromptHint = Safe(() => source[UserSettings.AZURE_BACKUP_REPORT_POLICY_AI_SUMMARY_PROMPT_HINT] ?? "Reply in plain text only - no markdown, no HTML tags (no #, *, backticks, <, >).\r\nStructure the reply as:\r\n1. First, a list of the affected machines/objects, one line per group. Group together machines\r\n   that share the same (or a very similar) failure reason, e.g.:\r\n   \"SQL01, SQL02, SQL03: backup failed - disk full\"\r\n   \"WEB01, WEB02: backup failed - agent unreachable\"\r\n   Every item given below must appear in exactly one group; do not omit or invent any.\r\n2. Then a blank line, followed by a short (2-4 sentence) plain-language story a non-technical\r\n   reader can understand, grouping similar issues together instead of repeating every name.\r\nBe concise and professional. Call out any machines that have been failing for several days in a row\r\nas higher priority than one-off/transient failures.");
            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        private static void FillUserSettingsTypeCore(AzureBackupReportPolicyUi source, UserSettings target)
        {
            if (source != null)
            {
            }
        }

        public static UserSettings ToUserSettings(AzureBackupReportPolicyUi source)
        {
            UserSettings Construct(AzureBackupReportPolicyUi src)
            {
                return new UserSettings()
                {
                    [UserSettings.AZURE_BACKUP_REPORT_POLICY_MIN_RESTORE_POINTS_COUNT] = src.MinRestorePointsCount.ToString(),
                    [UserSettings.AZURE_BACKUP_REPORT_POLICY_MAX_LAST_SEEN_DAYS_COUNT] = src.MaxLastSeenDaysCount.ToString(),
                    [UserSettings.AZURE_BACKUP_REPORT_POLICY_MIN_SQL_RETENTION_DAYS_COUNT] = src.MinSqlRetentionDaysCount.ToString(),
                    [UserSettings.AZURE_BACKUP_REPORT_POLICY_MAX_DISK_LAST_SEEN_DAYS_COUNT] = src.MaxOnPremiseLastSeenDaysCount.ToString(),
                    [UserSettings.AZURE_BACKUP_REPORT_POLICY_MIN_DISK_RESTORE_POINTS_COUNT] = src.MinOnPremiseRestorePointsCount.ToString(),
                    [UserSettings.AZURE_BACKUP_REPORT_POLICY_MIN_STORAGE_RESTORABLE_DAYS_COUNT] = src.MinStorageRestorableDaysCount.ToString(),
                    [UserSettings.AZURE_BACKUP_REPORT_POLICY_AI_SUMMARY_PROMPT_HINT] = src.AiSummaryPromptHint
                };
            }
            if (source == null)
            {
                return null!;
            }
            UserSettings target = Construct(source);
            FillUserSettingsTypeCore(source, target);
            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        private static AzureSecurityPolicyUi ToAzureSecurityPolicyUiCore(UserSettings source)
        {
            if (source == null)
            {
                return null!;
            }
            AzureSecurityPolicyUi target = new AzureSecurityPolicyUi();
            return target;
        }

        public static AzureSecurityPolicyUi ToAzureSecurityPolicyUi(UserSettings source)
        {
            if (source == null)
            {
                return null!;
            }
            AzureSecurityPolicyUi target = ToAzureSecurityPolicyUiCore(source);
            target.WorkspaceNameSuffix = Safe(() => string.IsNullOrEmpty(source[UserSettings.AZURE_SECURITY_POLICY_WORKSPACE_NAME_SUFFIX]) ? "-LAW" : source[UserSettings.AZURE_SECURITY_POLICY_WORKSPACE_NAME_SUFFIX]);
            target.WorkspaceRegion = Safe(() => string.IsNullOrEmpty(source[UserSettings.AZURE_SECURITY_POLICY_WORKSPACE_REGION]) ? "eastus" : source[UserSettings.AZURE_SECURITY_POLICY_WORKSPACE_REGION]);
            target.WorkspaceRetentionDays = Safe(() => Convert.ToInt32(source[UserSettings.AZURE_SECURITY_POLICY_WORKSPACE_RETENTION_DAYS] ?? 365.ToString(culture), culture));
            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        private static void FillUserSettingsTypeCore(AzureSecurityPolicyUi source, UserSettings target)
        {
            if (source != null)
            {
            }
        }

        public static UserSettings ToUserSettings(AzureSecurityPolicyUi source)
        {
            UserSettings Construct(AzureSecurityPolicyUi src)
            {
                return new UserSettings()
                {
                    [UserSettings.AZURE_SECURITY_POLICY_WORKSPACE_NAME_SUFFIX] = src.WorkspaceNameSuffix,
                    [UserSettings.AZURE_SECURITY_POLICY_WORKSPACE_REGION] = src.WorkspaceRegion,
                    [UserSettings.AZURE_SECURITY_POLICY_WORKSPACE_RETENTION_DAYS] = src.WorkspaceRetentionDays.ToString()
                };
            }
            if (source == null)
            {
                return null!;
            }
            UserSettings target = Construct(source);
            FillUserSettingsTypeCore(source, target);
            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        private static EDiscoveryPolicyUi ToEDiscoveryPolicyUiCore(UserSettings source)
        {
            if (source == null)
            {
                return null!;
            }
            EDiscoveryPolicyUi target = new EDiscoveryPolicyUi();
            return target;
        }

        public static EDiscoveryPolicyUi ToEDiscoveryPolicyUi(UserSettings source)
        {
            if (source == null)
            {
                return null!;
            }
            EDiscoveryPolicyUi target = ToEDiscoveryPolicyUiCore(source);
            target.LinkExpirationHours = Safe(() => string.IsNullOrEmpty(source[UserSettings.EDISCOVERY_POLICY_LINK_EXPIRATION_HOURS]) ? 168 : Convert.ToInt32(source[UserSettings.EDISCOVERY_POLICY_LINK_EXPIRATION_HOURS], culture));
            target.ResultFolderName = Safe(() => string.IsNullOrEmpty(source[UserSettings.EDISCOVERY_POLICY_RESULT_FOLDER_NAME]) ? "ediscovery-results" : source[UserSettings.EDISCOVERY_POLICY_RESULT_FOLDER_NAME]);
            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        private static void FillUserSettingsTypeCore(EDiscoveryPolicyUi source, UserSettings target)
        {
            if (source != null)
            {
            }
        }

        public static UserSettings ToUserSettings(EDiscoveryPolicyUi source)
        {
            UserSettings Construct(EDiscoveryPolicyUi src)
            {
                return new UserSettings()
                {
                    [UserSettings.EDISCOVERY_POLICY_LINK_EXPIRATION_HOURS] = src.LinkExpirationHours.ToString(culture),
                    [UserSettings.EDISCOVERY_POLICY_RESULT_FOLDER_NAME] = src.ResultFolderName
                };
            }
            if (source == null)
            {
                return null!;
            }
            UserSettings target = Construct(source);
            FillUserSettingsTypeCore(source, target);
            return target;
        }

        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: NotNullIfNotNull("source")]
        private static SecurityCompliancePolicyUi ToSecurityCompliancePolicyUiCore(UserSettings source)
        {
            if (source == null)
            {
                return null!;
            }
            SecurityCompliancePolicyUi target = new SecurityCompliancePolicyUi();
            return target;
        }
    }
}
